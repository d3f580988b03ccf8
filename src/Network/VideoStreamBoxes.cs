// The shared video-panel list (room variable "videoboxes", array "streams").
using System;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace Network
{
    public class VideoStreamBoxes : NetworkVar
    {
        public ISFSObject sfso;
        public event Action OnUpdate = () => { };

        public VideoStreamBoxes(string name) : base(name)
        {
        }

        public override void Receive()
        {
            var variable = NetworkManager.Instance.GetRoomVariable(name);
            if (variable != null)
            {
                sfso = variable.GetSFSObjectValue();
                if (sfso != null)
                {
                    OnUpdate();
                }
            }
        }

        public override void Send()
        {
            RoomVariable variable = new SFSRoomVariable(name, sfso);
            variable.IsPersistent = true;
            NetworkManager.Instance.SendRoomVariable(variable);
        }

        // Moves every stream to the given (yaw, radius, pitch) and publishes the list.
        public void SendVar(double[] position)
        {
            ISFSArray streams = sfso.GetSFSArray("streams");
            for (int i = 0; i < streams.Count; i++)
            {
                ISFSArray pos = new SFSArray();
                foreach (double value in position)
                {
                    pos.AddDouble(value);
                }
                streams.GetSFSObject(i).PutSFSArray("position", pos);
            }
            Send();
        }
    }
}
