// Stand-in for the game's HTTP backend on 127.0.0.1: answers the DroneSettings.urls paths by their action from data/*.json, and serves data/files/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

internal static class HttpBackend
{
    private static string baseUrl;
    private static int sfsPort;

    public static void Start(int port, int sfs)
    {
        baseUrl = $"http://127.0.0.1:{port}/";
        sfsPort = sfs;
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(baseUrl);
        listener.Start();
        new Thread(() =>
        {
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
            }
        }) { IsBackground = true }.Start();
    }

    private static void Serve(HttpListenerContext ctx)
    {
        string path = ctx.Request.Url.AbsolutePath.TrimStart('/');
        Dictionary<string, string> q = ctx.Request.Url.Query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries)
            .Select(x => x.Split('=', 2)).GroupBy(x => x[0]).ToDictionary(g => g.Key, g => Uri.UnescapeDataString(g.First().ElementAtOrDefault(1) ?? ""));
        int status = 200;
        byte[] body;
        try
        {
            string file = Program.DataPath(path);
            JToken asset = Program.Load("http.json")["download_assets"];
            if (path.StartsWith("files/") && File.Exists(file))
            {
                body = path.EndsWith(".json") ? Encoding.UTF8.GetBytes(File.ReadAllText(file).Replace("{base}", baseUrl)) : File.ReadAllBytes(file);
            }
            else if (asset != null && path == "data/" + (string)asset["asset_filename"])
            {
                // The bandwidth test file: as many kilobytes as the asset descriptor says.
                body = new byte[1000 * int.Parse((string)asset["asset_size"])];
            }
            else
            {
                JToken reply = Answer(q.GetValueOrDefault("action") ?? Path.GetFileNameWithoutExtension(path), q);
                status = reply == null ? 404 : 200;
                body = Encoding.UTF8.GetBytes((reply ?? new JObject { ["success"] = 0 }).ToString(Formatting.None).Replace("{base}", baseUrl));
            }
        }
        catch (Exception e)
        {
            status = 500;
            body = Encoding.UTF8.GetBytes(e.Message);
        }
        Console.WriteLine($"HTTP {status} {ctx.Request.RawUrl}");
        ctx.Response.StatusCode = status;
        ctx.Response.OutputStream.Write(body);
        ctx.Response.Close();
    }

    private static JToken Answer(string action, Dictionary<string, string> q)
    {
        JToken data = Program.Load("sessions.json");
        JToken session = data["sessions"].FirstOrDefault(s => (string)s["passcode"] == q.GetValueOrDefault("code") && (string)s["password"] == q.GetValueOrDefault("pwd"));
        switch (action)
        {
            case "logincodepwd":
                if (session == null)
                {
                    return new JObject { ["status"] = 2, ["msg"] = "Wrong passcode or password" };
                }
                JObject appointment = (JObject)data["appointment"].DeepClone();
                appointment["status"] = 1;
                appointment["session_id"] = session["session_id"];
                appointment["session_api_key"] = session["session_api_key"];
                appointment["session_start_staus"] = session["started"];
                return appointment;
            case "checkIsSessionStarted":
                JToken byId = data["sessions"].FirstOrDefault(s => (string)s["session_id"] == q.GetValueOrDefault("session_id"));
                return new JObject { ["status"] = byId?["started"] ?? 0 };
            case "checkpasscodewithpassword":
                if (session == null)
                {
                    return new JObject { ["result"] = 0, ["message"] = "Invalid passcode or password" };
                }
                JObject info = (JObject)data["info"].DeepClone();
                info.Merge(session["info"]);
                info["passcode"] = session["passcode"];
                info["session_api_key"] = session["session_api_key"];
                info["data_server"]["tcp_port"] = sfsPort;
                return new JObject { ["result"] = 1, ["status"] = session["in_use"] ?? 0, ["isSector"] = session["isSector"] ?? 0, ["info"] = info };
            case "getmaps" when !Program.Load("sfs.json")["rooms"].Any(r => (string)r["id"] == q.GetValueOrDefault("sfsRoomId")):
                return new JObject { ["success"] = 0 };
            default:
                return Program.Load("http.json")[action];
        }
    }
}
