// Registry of the room-variable backed objects; refreshes those named in a room-variable update.
using System.Collections.Generic;
using Sfs2X.Core;

namespace Network
{
    public class NetworkVariables
    {
        public static readonly NetworkVariables Instance = new NetworkVariables();

        readonly List<NetworkVar> vars = new List<NetworkVar>
        {
            new JsonMenu("jsonMenu"),
            new ARObjects("arobjects"),
            new CockpitObjects("cockpitobjects"),
            new VideoStreamBoxes("videoboxes"),
            new TextBoxes("textboxes"),
        };

        public T GetVariableInstance<T>() where T : NetworkVar
        {
            // Matches the exact runtime type, so asking for TextBoxes returns the TextBoxes entry,
            // not VideoStreamBoxes, which derives from it. It returns null when no entry has that
            // type.
            return (T)vars.Find(v => v.GetType() == typeof(T));
        }

        public void ProcessVars(BaseEvent evt)
        {
            List<string> changedVars = (List<string>)evt.Params["changedVars"];
            foreach (NetworkVar variable in vars)
            {
                // Only the variables named in the update's changedVars are re-read; changed names
                // with no registered object are ignored.
                if (changedVars.Contains(variable.name))
                {
                    variable.Receive();
                }
            }
        }

        public void ReadVars()
        {
            // Unlike ProcessVars, this re-reads every registered variable regardless of what
            // changed.
            foreach (NetworkVar variable in vars)
            {
                variable.Receive();
            }
        }
    }
}
