// Registry of the Network.Message handlers; hands each public message to the one of its name.
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X.Entities;

namespace Network
{
    public class NetworkMessages
    {
        public static readonly NetworkMessages Instance = new NetworkMessages();

        /// <summary>
        /// Handlers are matched by name, and Find returns the first match, so only the first of two
        /// handlers with the same name would receive.
        /// </summary>
        readonly List<Message> messages = new List<Message>
        {
            new Haptics("haptics"),
            new ControllerInput("controllers"),
        };

        public void ProcessMessage(BaseEvent evt)
        {
            string name = (string)evt.Params["message"];
            Message message = messages.Find(m => m.name == name);
            // Unknown names are dropped. A handler flagged ingoreMine skips messages this client
            // sent itself, and the sender is cast only when that flag is set.
            if (message == null || message.ingoreMine && ((User)evt.Params["sender"]).IsItMe)
            {
                return;
            }
            message.Receive(evt);
        }
    }
}
