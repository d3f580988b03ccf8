// Stand-in for the game's servers on 127.0.0.1: starts the HTTP backend and SmartFox 2X, reads the data files and runs the typed console.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

internal static class Program
{
    private static string dataDir;

    private static void Main(string[] args)
    {
        int httpPort = 80;
        int sfsPort = 9933;
        dataDir = typeof(Program).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "DataDir").Value;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--http": httpPort = int.Parse(args[i + 1]); break;
                case "--sfs": sfsPort = int.Parse(args[i + 1]); break;
                case "--data": dataDir = Path.GetFullPath(args[i + 1]); break;
            }
        }
        HttpBackend.Start(httpPort, sfsPort);
        SfsServer sfs = new SfsServer(sfsPort);
        Console.WriteLine($"HTTP on 127.0.0.1:{httpPort}, SmartFox on 127.0.0.1:{sfsPort}, data in {dataDir}. Type help.");
        for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
        {
            try
            {
                Command(sfs, line.Trim());
            }
            catch (Exception e)
            {
                Console.WriteLine("? " + e.Message);
            }
        }
    }

    private static void Command(SfsServer sfs, string line)
    {
        string[] w = line.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
        switch (w.FirstOrDefault())
        {
            case null:
                break;
            case "pub":
                sfs.Public(int.Parse(w[1]), w[2], w.Length > 3 ? Obj(JToken.Parse(w[3])) : null);
                break;
            case "ext":
                sfs.Extension(int.Parse(w[1]), w[2], Obj(w.Length > 3 ? JToken.Parse(w[3]) : new JObject()));
                break;
            case "rv":
                sfs.RoomVariable(int.Parse(w[1]), w[2], Value(w[3]));
                break;
            case "kick":
            case "drop":
                sfs.Kick(int.Parse(w[1]), w[0] == "kick");
                break;
            case "users":
                sfs.ListUsers();
                break;
            default:
                Console.WriteLine("pub ROOM MESSAGE [json-params] | ext ROOM CMD [json-params] | rv ROOM NAME VALUE | kick USER | drop USER | users | help | quit");
                Console.WriteLine("JSON: integers are int, decimals double; tag other types as {\"$t\":\"float\",\"v\":1.5} (byte, float, text, byte_array as base64, int_array, ...)");
                break;
        }
    }

    internal static JToken Load(string file) => JToken.Parse(File.ReadAllText(DataPath(file)));

    internal static string DataPath(string file) => Path.Combine(dataDir, file);

    internal static ISFSObject Obj(JToken t) => (ISFSObject)Sfs(t).Data;

    internal static SFSDataWrapper Value(string text)
    {
        try
        {
            return Sfs(JToken.Parse(text));
        }
        catch (JsonException)
        {
            return new SFSDataWrapper(SFSDataType.UTF_STRING, text);
        }
    }

    internal static SFSDataWrapper Sfs(JToken t)
    {
        switch (t.Type)
        {
            case JTokenType.Object when t["$t"] != null:
                return Tagged(Enum.Parse<SFSDataType>((string)t["$t"], true), t["v"]);
            case JTokenType.Object:
                SFSObject o = new SFSObject();
                foreach (JProperty p in ((JObject)t).Properties())
                {
                    o.Put(p.Name, Sfs(p.Value));
                }
                return new SFSDataWrapper(SFSDataType.SFS_OBJECT, o);
            case JTokenType.Array:
                SFSArray a = new SFSArray();
                foreach (JToken e in t)
                {
                    a.Add(Sfs(e));
                }
                return new SFSDataWrapper(SFSDataType.SFS_ARRAY, a);
            case JTokenType.Integer: return new SFSDataWrapper(SFSDataType.INT, (int)t);
            case JTokenType.Float: return new SFSDataWrapper(SFSDataType.DOUBLE, (double)t);
            case JTokenType.Boolean: return new SFSDataWrapper(SFSDataType.BOOL, (bool)t);
            case JTokenType.Null: return new SFSDataWrapper(SFSDataType.NULL, null);
            default: return new SFSDataWrapper(SFSDataType.UTF_STRING, (string)t);
        }
    }

    private static SFSDataWrapper Tagged(SFSDataType type, JToken v) => new SFSDataWrapper(type, type switch
    {
        SFSDataType.BOOL => (bool)v,
        SFSDataType.BYTE => (byte)v,
        SFSDataType.INT => (int)v,
        SFSDataType.FLOAT => (float)v,
        SFSDataType.DOUBLE => (double)v,
        SFSDataType.UTF_STRING or SFSDataType.TEXT => (string)v,
        SFSDataType.BYTE_ARRAY => new ByteArray(Convert.FromBase64String((string)v)),
        SFSDataType.BOOL_ARRAY => v.ToObject<bool[]>(),
        SFSDataType.INT_ARRAY => v.ToObject<int[]>(),
        SFSDataType.FLOAT_ARRAY => v.ToObject<float[]>(),
        _ => Sfs(v).Data
    });
}
