// The shared video-panel list (room variable "videoboxes", array "streams"): a box list whose streams carry a position.
using Sfs2X.Entities.Data;

namespace Network
{
    public class VideoStreamBoxes : TextBoxes
    {
        public VideoStreamBoxes(string name) : base(name)
        {
        }

        // Moves every stream to the given (yaw, radius, pitch) and publishes the list; with no list there is nothing to send.
        public void SendVar(double[] position)
        {
            ISFSArray streams = sfso?.GetSFSArray("streams");
            if (streams == null)
            {
                return;
            }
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
