// The shared text-box list (room variable "textboxes", array "texts"), read and published as one room variable.
using System;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace Network
{
    public class TextBoxes : NetworkVar
    {
        public ISFSObject sfso;
        public event Action OnUpdate = () => { };

        public TextBoxes(string name) : base(name)
        {
        }

        public override void Receive()
        {
            var variable = NetworkManager.Instance.GetRoomVariable(name);
            if (variable != null)
            {
                // A null object value leaves sfso null and raises no OnUpdate. A missing variable
                // leaves the previous sfso in place.
                sfso = variable.GetSFSObjectValue();
                if (sfso != null)
                {
                    OnUpdate();
                }
            }
        }

        public override void Send()
        {
            // The whole sfso is published as one variable, so every change resends the entire
            // list.
            RoomVariable variable = new SFSRoomVariable(name, sfso);
            // A persistent room variable is not removed when the user who set it leaves the room.
            variable.IsPersistent = true;
            NetworkManager.Instance.SendRoomVariable(variable);
        }

        public void SendVar()
        {
            Send();
        }
    }
}
