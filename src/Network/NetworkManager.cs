// Per-name routing of public messages and extension responses to listeners, over SmartfoxManager's
// room-variable and send API.
using System;
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace Network
{
    public class NetworkManager
    {
        public static readonly NetworkManager Instance = new NetworkManager();

        /// <summary>
        /// One multicast delegate per message name or extension command. Both routes read the same
        /// table, so a name can be served by either.
        /// </summary>
        readonly Dictionary<string, Action<BaseEvent>> listeners = new Dictionary<string, Action<BaseEvent>>();

        public void AddMessageListener(string message, Action<BaseEvent> callback)
        {
            // For a new name TryGetValue leaves current null, and null + callback is just
            // callback, so the first listener needs no special case. Adding the same callback
            // twice makes it run twice.
            listeners.TryGetValue(message, out Action<BaseEvent> current);
            listeners[message] = current + callback;
        }

        public void RemoveMessageListener(string message, Action<BaseEvent> callback)
        {
            if (listeners.TryGetValue(message, out Action<BaseEvent> current))
            {
                // Removing the last listener leaves the key with a null delegate, which dispatch
                // treats as no listener.
                listeners[message] = current - callback;
            }
        }

        public void ProcessMessage(BaseEvent evt)
        {
            // Unknown message names find no callback and are ignored.
            listeners.TryGetValue((string)evt.Params["message"], out Action<BaseEvent> callback);
            callback?.Invoke(evt);
        }

        // Listeners read "data", so an extension's "params" is offered under that key too.
        public void ProcessExtension(BaseEvent evt)
        {
            listeners.TryGetValue((string)evt.Params["cmd"], out Action<BaseEvent> callback);
            if (callback != null)
            {
                // This runs only when a listener exists, and it writes into evt.Params itself
                // rather than into a copy.
                evt.Params["data"] = evt.Params["params"];
                callback(evt);
            }
        }

        // Variable listeners live in SmartfoxManager's table, which onRoomVarsUpdate dispatches.
        public void ProcessVars(BaseEvent evt)
        {
        }

        /// <summary>
        /// Variable listeners are only forwarded; this class keeps none of them.
        /// </summary>
        public void AddVariableListener(string name, Action<RoomVariable> callback)
        {
            SmartfoxManager.instance.AddVariableListener(name, callback);
        }

        public void RemoveVariableListener(string name, Action<RoomVariable> callback)
        {
            SmartfoxManager.instance.RemoveVariableListener(name, callback);
        }

        public RoomVariable GetRoomVariable(string name)
        {
            return SmartfoxManager.instance.GetRoomVariable(name);
        }

        public void SendRoomVariable(RoomVariable variable)
        {
            SmartfoxManager.instance.SendRoomVariable(variable);
        }

        public void SendPublicMessage(string message)
        {
            SmartfoxManager.instance.SendPublicMessage(message);
        }

        public void SendPublicMessage(string message, ISFSObject data)
        {
            SmartfoxManager.instance.SendPublicMessage(message, data);
        }
    }
}
