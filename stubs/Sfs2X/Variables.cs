// Stand-in for the SmartFoxServer 2X C# client API (Sfs2X.Entities.Variables): user and room variables.
using System;
using Sfs2X.Entities.Data;

namespace Sfs2X.Entities.Variables
{
    public interface Variable
    {
        string Name { get; }
        object Value { get; }
        bool GetBoolValue();
        int GetIntValue();
        string GetStringValue();
        ISFSObject GetSFSObjectValue();
    }

    public interface UserVariable : Variable
    {
    }

    public interface RoomVariable : Variable
    {
        bool IsPersistent { get; set; }
    }

    public abstract class BaseVariable : Variable
    {
        private readonly SFSDataWrapper val;

        protected BaseVariable(string name, object value)
        {
            Name = name;
            val = new SFSDataWrapper(TypeOf(value), value);
        }

        public string Name { get; }
        public object Value => val.Data;

        public bool GetBoolValue() => (bool)Value;
        public int GetIntValue() => (int)Value;
        public string GetStringValue() => (string)Value;
        public ISFSObject GetSFSObjectValue() => Value as ISFSObject;

        internal virtual ISFSObject ToSFSObject()
        {
            SFSObject o = new SFSObject();
            o.PutUtfString("n", Name);
            o.Put("v", val);
            return o;
        }

        private static SFSDataType TypeOf(object value) => value switch
        {
            null => SFSDataType.NULL,
            bool => SFSDataType.BOOL,
            int => SFSDataType.INT,
            double => SFSDataType.DOUBLE,
            string => SFSDataType.UTF_STRING,
            ISFSObject => SFSDataType.SFS_OBJECT,
            ISFSArray => SFSDataType.SFS_ARRAY,
            _ => throw new ArgumentException("Unsupported variable type: " + value.GetType())
        };
    }

    public class SFSUserVariable : BaseVariable, UserVariable
    {
        public SFSUserVariable(string name, object value) : base(name, value)
        {
        }
    }

    public class SFSRoomVariable : BaseVariable, RoomVariable
    {
        public SFSRoomVariable(string name, object value) : base(name, value)
        {
        }

        public bool IsPersistent { get; set; }

        internal override ISFSObject ToSFSObject()
        {
            ISFSObject o = base.ToSFSObject();
            o.PutBool("p", IsPersistent);
            return o;
        }
    }
}
