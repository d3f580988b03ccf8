// Stand-in for the SmartFoxServer 2X C# client API (Sfs2X): SFSArray, a typed list.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Sfs2X.Entities.Data
{
    public interface ISFSArray
    {
        int Count { get; }
        int Size();
        string ToJson();
        void AddDouble(double val);
        void AddSFSObject(ISFSObject val);
        int GetInt(int index);
        float GetFloat(int index);
        double GetDouble(int index);
        ISFSObject GetSFSObject(int index);
    }

    /// <summary>
    /// Callers outside this assembly can add only doubles and objects in this stub, unlike the
    /// library's SFSArray, which also has adders for other types such as AddInt and AddUtfString.
    /// </summary>
    public class SFSArray : ISFSArray
    {
        private readonly List<SFSDataWrapper> data = new List<SFSDataWrapper>();

        public int Count => data.Count;
        public int Size() => data.Count;
        public string ToJson() => ToJToken().ToString(Newtonsoft.Json.Formatting.None);
        public override string ToString() => ToJson();

        internal IEnumerable<SFSDataWrapper> Elements => data;
        internal void Add(SFSDataWrapper val) => data.Add(val);

        internal JArray ToJToken()
        {
            JArray a = new JArray();
            foreach (SFSDataWrapper w in data)
            {
                a.Add(SFSCodec.ToJToken(w.Data));
            }
            return a;
        }

        public void AddDouble(double val) => data.Add(new SFSDataWrapper(SFSDataType.DOUBLE, val));
        public void AddSFSObject(ISFSObject val) => data.Add(new SFSDataWrapper(SFSDataType.SFS_OBJECT, val));

        public int GetInt(int index) => (int)data[index].Data;
        public float GetFloat(int index) => (float)data[index].Data;
        public double GetDouble(int index) => (double)data[index].Data;
        public ISFSObject GetSFSObject(int index) => (ISFSObject)data[index].Data;
    }
}
