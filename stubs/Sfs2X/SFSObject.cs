// Stand-in for the SmartFoxServer 2X C# client API (Sfs2X): SFSObject, a typed key/value container.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using Sfs2X.Util;

namespace Sfs2X.Entities.Data
{
    public enum SFSDataType : byte
    {
        /// <summary>
        /// These type codes leave out SHORT, LONG and other kinds of the real SFSDataType and are
        /// numbered differently, so this wire form cannot talk to a real SmartFoxServer 2X.
        /// </summary>
        NULL, BOOL, BYTE, INT, FLOAT, DOUBLE, UTF_STRING, TEXT,
        BOOL_ARRAY, BYTE_ARRAY, INT_ARRAY, FLOAT_ARRAY, SFS_ARRAY, SFS_OBJECT
    }

    public class SFSDataWrapper
    {
        public SFSDataWrapper(SFSDataType type, object data)
        {
            Type = data == null ? SFSDataType.NULL : type;
            Data = data;
        }

        public SFSDataType Type { get; }
        public object Data { get; }
    }

    public interface ISFSObject
    {
        bool ContainsKey(string key);
        string ToJson();
        ByteArray ToBinary();
        void PutBool(string key, bool val);
        void PutByte(string key, byte val);
        void PutInt(string key, int val);
        void PutFloat(string key, float val);
        void PutDouble(string key, double val);
        void PutUtfString(string key, string val);
        void PutText(string key, string val);
        void PutByteArray(string key, ByteArray val);
        void PutBoolArray(string key, bool[] val);
        void PutIntArray(string key, int[] val);
        void PutFloatArray(string key, float[] val);
        void PutSFSObject(string key, ISFSObject val);
        void PutSFSArray(string key, ISFSArray val);
        bool GetBool(string key);
        byte GetByte(string key);
        int GetInt(string key);
        float GetFloat(string key);
        double GetDouble(string key);
        string GetUtfString(string key);
        ByteArray GetByteArray(string key);
        int[] GetIntArray(string key);
        ISFSObject GetSFSObject(string key);
        ISFSArray GetSFSArray(string key);
    }

    public class SFSObject : ISFSObject
    {
        private readonly Dictionary<string, SFSDataWrapper> data = new Dictionary<string, SFSDataWrapper>();

        public static SFSObject NewFromBinaryData(ByteArray ba)
        {
            using BinaryReader r = new BinaryReader(new MemoryStream(ba.Bytes));
            return (SFSObject)SFSCodec.Read(r).Data;
        }

        public bool ContainsKey(string key) => data.ContainsKey(key);
        public string ToJson() => ToJToken().ToString(Newtonsoft.Json.Formatting.None);
        public ByteArray ToBinary() => SFSCodec.ToBinary(new SFSDataWrapper(SFSDataType.SFS_OBJECT, this));
        public override string ToString() => ToJson();

        internal IEnumerable<KeyValuePair<string, SFSDataWrapper>> Entries => data;
        internal int Count => data.Count;
        internal void Put(string key, SFSDataWrapper val) => data[key] = val;

        internal JObject ToJToken()
        {
            JObject o = new JObject();
            foreach (KeyValuePair<string, SFSDataWrapper> e in data)
            {
                o[e.Key] = SFSCodec.ToJToken(e.Value.Data);
            }
            return o;
        }

        private void Put(string key, SFSDataType type, object val) => data[key] = new SFSDataWrapper(type, val);
        private T Get<T>(string key) => data.TryGetValue(key, out SFSDataWrapper w) ? (T)w.Data : default;

        public void PutBool(string key, bool val) => Put(key, SFSDataType.BOOL, val);
        public void PutByte(string key, byte val) => Put(key, SFSDataType.BYTE, val);
        public void PutInt(string key, int val) => Put(key, SFSDataType.INT, val);
        public void PutFloat(string key, float val) => Put(key, SFSDataType.FLOAT, val);
        public void PutDouble(string key, double val) => Put(key, SFSDataType.DOUBLE, val);
        public void PutUtfString(string key, string val) => Put(key, SFSDataType.UTF_STRING, val);
        public void PutText(string key, string val) => Put(key, SFSDataType.TEXT, val);
        public void PutByteArray(string key, ByteArray val) => Put(key, SFSDataType.BYTE_ARRAY, val);
        public void PutBoolArray(string key, bool[] val) => Put(key, SFSDataType.BOOL_ARRAY, val);
        public void PutIntArray(string key, int[] val) => Put(key, SFSDataType.INT_ARRAY, val);
        public void PutFloatArray(string key, float[] val) => Put(key, SFSDataType.FLOAT_ARRAY, val);
        public void PutSFSObject(string key, ISFSObject val) => Put(key, SFSDataType.SFS_OBJECT, val);
        public void PutSFSArray(string key, ISFSArray val) => Put(key, SFSDataType.SFS_ARRAY, val);

        public bool GetBool(string key) => Get<bool>(key);
        public byte GetByte(string key) => Get<byte>(key);
        public int GetInt(string key) => Get<int>(key);
        public float GetFloat(string key) => Get<float>(key);
        public double GetDouble(string key) => Get<double>(key);
        public string GetUtfString(string key) => Get<string>(key);
        public ByteArray GetByteArray(string key) => Get<ByteArray>(key);
        public int[] GetIntArray(string key) => Get<int[]>(key);
        public ISFSObject GetSFSObject(string key) => Get<ISFSObject>(key);
        public ISFSArray GetSFSArray(string key) => Get<ISFSArray>(key);
    }
}
