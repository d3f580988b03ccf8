// Stand-in for the SmartFoxServer 2X C# client API (Sfs2X.Util): ByteArray and the connection settings ConfigData.
namespace Sfs2X.Util
{
    public class ByteArray
    {
        public ByteArray(byte[] bytes)
        {
            Bytes = bytes;
        }

        public byte[] Bytes { get; }
    }

    public class ConfigData
    {
        public string Host { get; set; } = "127.0.0.1";
        public int Port { get; set; } = 9933;
        public string Zone { get; set; }
    }
}
