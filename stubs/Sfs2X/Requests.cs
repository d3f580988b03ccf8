// Stand-in for the SmartFoxServer 2X C# client API (Sfs2X.Requests): each request is a type plus an SFSObject of parameters.
using System.Collections.Generic;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Requests
{
    public enum RequestType
    {
        Login, JoinRoom, SetUserVariables, SetRoomVariables, PublicMessage, PrivateMessage, Extension
    }

    public interface IRequest
    {
        RequestType Type { get; }
        ISFSObject Params { get; }
    }

    public abstract class BaseRequest : IRequest
    {
        protected BaseRequest(RequestType type)
        {
            Type = type;
        }

        public RequestType Type { get; }
        public ISFSObject Params { get; } = new SFSObject();

        protected void PutRoom(Room room)
        {
            if (room != null)
            {
                Params.PutInt("r", room.Id);
            }
        }

        protected static ISFSArray ToArray<T>(IEnumerable<T> vars) where T : Variable
        {
            ISFSArray a = new SFSArray();
            foreach (T v in vars)
            {
                a.AddSFSObject(((BaseVariable)(Variable)v).ToSFSObject());
            }
            return a;
        }
    }

    public class LoginRequest : BaseRequest
    {
        public LoginRequest(string userName, string password, string zoneName, ISFSObject parameters) : base(RequestType.Login)
        {
            Params.PutUtfString("un", userName);
            Params.PutUtfString("pw", password);
            Params.PutUtfString("zn", zoneName);
            Params.PutSFSObject("p", parameters);
        }
    }

    public class JoinRoomRequest : BaseRequest
    {
        public JoinRoomRequest(object id) : base(RequestType.JoinRoom)
        {
            // The id is unboxed as an int, so a room name or a Room object, which the real
            // JoinRoomRequest accepts, throws InvalidCastException here.
            Params.PutInt("r", (int)id);
        }
    }

    public class SetUserVariablesRequest : BaseRequest
    {
        public SetUserVariablesRequest(ICollection<UserVariable> userVariables) : base(RequestType.SetUserVariables)
        {
            Params.PutSFSArray("v", ToArray(userVariables));
        }
    }

    public class SetRoomVariablesRequest : BaseRequest
    {
        public SetRoomVariablesRequest(ICollection<RoomVariable> roomVariables) : base(RequestType.SetRoomVariables)
        {
            Params.PutSFSArray("v", ToArray(roomVariables));
        }
    }

    public class PublicMessageRequest : BaseRequest
    {
        public PublicMessageRequest(string message, ISFSObject parameters = null, Room targetRoom = null) : base(RequestType.PublicMessage)
        {
            Params.PutUtfString("m", message);
            Params.PutSFSObject("p", parameters);
            PutRoom(targetRoom);
        }
    }

    public class PrivateMessageRequest : BaseRequest
    {
        public PrivateMessageRequest(string message, int recipientId, ISFSObject parameters) : base(RequestType.PrivateMessage)
        {
            Params.PutUtfString("m", message);
            Params.PutInt("rc", recipientId);
            Params.PutSFSObject("p", parameters);
        }
    }

    public class ExtensionRequest : BaseRequest
    {
        public ExtensionRequest(string extCmd, ISFSObject parameters, Room room = null, bool useUDP = false) : base(RequestType.Extension)
        {
            Params.PutUtfString("c", extCmd);
            Params.PutSFSObject("p", parameters);
            Params.PutBool("udp", useUDP);
            PutRoom(room);
        }
    }
}
