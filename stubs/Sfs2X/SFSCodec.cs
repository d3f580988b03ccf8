// Stand-in for the SmartFoxServer 2X C# client API (Sfs2X): the typed binary wire form and the JSON form of SFSObject/SFSArray.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using Sfs2X.Util;

namespace Sfs2X.Entities.Data
{
    internal static class SFSCodec
    {
        internal static ByteArray ToBinary(SFSDataWrapper val)
        {
            MemoryStream ms = new MemoryStream();
            using (BinaryWriter w = new BinaryWriter(ms))
            {
                Write(w, val);
            }
            return new ByteArray(ms.ToArray());
        }

        internal static JToken ToJToken(object d) => d switch
        {
            SFSObject o => o.ToJToken(),
            SFSArray a => a.ToJToken(),
            ByteArray b => new JValue(b.Bytes),
            null => JValue.CreateNull(),
            _ => JToken.FromObject(d)
        };

        internal static void Write(BinaryWriter w, SFSDataWrapper val)
        {
            // BinaryWriter writes numbers little-endian and strings after a 7-bit encoded length,
            // whereas the real SmartFoxServer 2X protocol uses big-endian numbers and a two-byte
            // string length.
            w.Write((byte)val.Type);
            switch (val.Data)
            {
                case bool b: w.Write(b); break;
                case byte b: w.Write(b); break;
                case int i: w.Write(i); break;
                case float f: w.Write(f); break;
                case double d: w.Write(d); break;
                case string s: w.Write(s); break;
                case ByteArray ba: w.Write(ba.Bytes.Length); w.Write(ba.Bytes); break;
                case bool[] a: WriteArray(a, w.Write, w); break;
                case int[] a: WriteArray(a, w.Write, w); break;
                case float[] a: WriteArray(a, w.Write, w); break;
                case SFSObject o:
                    w.Write(o.Count);
                    foreach (KeyValuePair<string, SFSDataWrapper> e in o.Entries)
                    {
                        w.Write(e.Key);
                        Write(w, e.Value);
                    }
                    break;
                case SFSArray a:
                    w.Write(a.Count);
                    foreach (SFSDataWrapper e in a.Elements)
                    {
                        Write(w, e);
                    }
                    break;
            }
        }

        internal static SFSDataWrapper Read(BinaryReader r)
        {
            SFSDataType type = (SFSDataType)r.ReadByte();
            object d = type switch
            {
                SFSDataType.NULL => null,
                SFSDataType.BOOL => r.ReadBoolean(),
                SFSDataType.BYTE => r.ReadByte(),
                SFSDataType.INT => r.ReadInt32(),
                SFSDataType.FLOAT => r.ReadSingle(),
                SFSDataType.DOUBLE => r.ReadDouble(),
                SFSDataType.UTF_STRING or SFSDataType.TEXT => r.ReadString(),
                SFSDataType.BYTE_ARRAY => new ByteArray(r.ReadBytes(r.ReadInt32())),
                SFSDataType.BOOL_ARRAY => ReadArray(r.ReadBoolean, r),
                SFSDataType.INT_ARRAY => ReadArray(r.ReadInt32, r),
                SFSDataType.FLOAT_ARRAY => ReadArray(r.ReadSingle, r),
                SFSDataType.SFS_OBJECT => ReadObject(r),
                SFSDataType.SFS_ARRAY => ReadList(r),
                _ => throw new InvalidDataException("Unknown SFS data type " + type)
            };
            return new SFSDataWrapper(type, d);
        }

        private static SFSObject ReadObject(BinaryReader r)
        {
            SFSObject o = new SFSObject();
            for (int n = r.ReadInt32(); n > 0; n--)
            {
                string key = r.ReadString();
                o.Put(key, Read(r));
            }
            return o;
        }

        private static SFSArray ReadList(BinaryReader r)
        {
            SFSArray a = new SFSArray();
            for (int n = r.ReadInt32(); n > 0; n--)
            {
                a.Add(Read(r));
            }
            return a;
        }

        private static void WriteArray<T>(T[] a, Action<T> write, BinaryWriter w)
        {
            w.Write(a.Length);
            foreach (T x in a)
            {
                write(x);
            }
        }

        private static T[] ReadArray<T>(Func<T> read, BinaryReader r)
        {
            T[] a = new T[r.ReadInt32()];
            for (int i = 0; i < a.Length; i++)
            {
                a[i] = read();
            }
            return a;
        }
    }
}
