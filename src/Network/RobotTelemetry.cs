/*
 * Relays the data object of each "robotTelemetry" public message to onStatus. The static
 * constructor registers the listener the first time the class is touched.
 */
using System;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

namespace Network
{
    public static class RobotTelemetry
    {
        public static event Action<ISFSObject> onStatus = delegate { };

        static RobotTelemetry()
        {
            NetworkManager.Instance.AddMessageListener("robotTelemetry", OnMessage);
        }

        static void OnMessage(BaseEvent evt)
        {
            onStatus((ISFSObject)evt.Params["data"]);
        }
    }
}
