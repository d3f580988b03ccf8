// Stand-in for the SmartFoxServer 2X socket protocol: one TCP link carrying frames of a 4-byte length and an SFSObject {a: action, p: params}.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Sfs2X.Entities.Data;

[assembly: InternalsVisibleTo("Server")]

namespace Sfs2X.Util
{
    internal static class Frame
    {
        internal static void Write(Stream s, string action, ISFSObject p)
        {
            SFSObject o = new SFSObject();
            o.PutUtfString("a", action);
            o.PutSFSObject("p", p ?? new SFSObject());
            byte[] body = o.ToBinary().Bytes;
            byte[] buf = new byte[body.Length + 4];
            BitConverter.GetBytes(body.Length).CopyTo(buf, 0);
            body.CopyTo(buf, 4);
            lock (s)
            {
                s.Write(buf);
            }
        }

        internal static SFSObject Read(Stream s)
        {
            byte[] len = new byte[4];
            s.ReadExactly(len);
            byte[] body = new byte[BitConverter.ToInt32(len)];
            s.ReadExactly(body);
            return SFSObject.NewFromBinaryData(new ByteArray(body));
        }
    }
}
