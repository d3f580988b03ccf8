// Stand-in for SmartFoxServer 2X: zones, login, rooms from data/sfs.json, user and room variables, messages, extension replies and $Unity.PING over the one-link framing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

internal class SfsServer
{
    private readonly object gate = new object();
    private readonly List<Client> clients = new List<Client>();
    private readonly Dictionary<int, Room> rooms = new Dictionary<int, Room>();
    private readonly Timer ping;
    private int nextId;

    public SfsServer(int port)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        new Thread(() =>
        {
            while (true)
            {
                TcpClient tcp = listener.AcceptTcpClient();
                new Thread(() => Serve(tcp)) { IsBackground = true }.Start();
            }
        }) { IsBackground = true }.Start();
        ping = new Timer(_ => Locked(() => clients.Where(c => c.Zone != null).ToList().ForEach(c => Send(c, "extensionResponse", O("c", "$Unity.PING", "p", new SFSObject())))), null, 5000, 5000);
    }

    public void Public(int room, string message, ISFSObject data) => Locked(() => Public(FindRoom(room), O("i", 0, "n", "console", "v", new SFSArray()), message, data));

    public void Extension(int room, string cmd, ISFSObject data) => Locked(() => FindRoom(room)?.Users.ForEach(c => Send(c, "extensionResponse", O("c", cmd, "p", data))));

    public void RoomVariable(int room, string name, SFSDataWrapper value) => Locked(() => SetRoomVars(FindRoom(room), new[] { Var(name, value) }));

    // The link to a user is closed; a kick tells the user first, a drop is a lost connection.
    public void Kick(int id, bool tell) => Locked(() => clients.Where(c => c.Id == id).ToList().ForEach(c =>
    {
        if (tell)
        {
            Send(c, "kick", new SFSObject());
        }
        c.Stream.Close();
    }));

    public void ListUsers() => Locked(() => clients.ForEach(c => Console.WriteLine($"{c.Id} {c.Name} zone={c.Zone} room={c.Room?.Id} {Arr(c.Vars.Values).ToJson()}")));

    private void Locked(Action a)
    {
        lock (gate)
        {
            a();
        }
    }

    private void Serve(TcpClient tcp)
    {
        Client c = new Client { Stream = tcp.GetStream() };
        Locked(() =>
        {
            c.Id = ++nextId;
            clients.Add(c);
        });
        try
        {
            while (true)
            {
                SFSObject f = Frame.Read(c.Stream);
                Locked(() => Handle(c, f.GetUtfString("a"), f.GetSFSObject("p")));
            }
        }
        catch (Exception)
        {
        }
        Locked(() =>
        {
            Leave(c, false);
            clients.Remove(c);
        });
        tcp.Close();
        Console.WriteLine($"-- user {c.Id} disconnected");
    }

    private void Handle(Client c, string a, ISFSObject p)
    {
        try
        {
            JToken data = Program.Load("sfs.json");
            string cmd = a == "Extension" ? p.GetUtfString("c") : a;
            if (!data["quiet"].Values<string>().Contains(cmd))
            {
                Console.WriteLine($"<< {c.Id} {a} {p.ToJson()}");
            }
            if (c.Zone == null && a != "Login")
            {
                return;
            }
            switch (a)
            {
                case "Login":
                    Login(c, p, data);
                    break;
                case "JoinRoom":
                    Join(c, FindRoom(p.GetInt("r")));
                    break;
                case "SetUserVariables":
                    List<ISFSObject> vars = Items(p.GetSFSArray("v")).ToList();
                    vars.ForEach(v => c.Vars[v.GetUtfString("n")] = v);
                    (c.Room?.Users ?? new List<Client> { c }).ForEach(to => Send(to, "userVariablesUpdate", O("u", User(c, vars))));
                    break;
                case "SetRoomVariables":
                    SetRoomVars(c.Room, Items(p.GetSFSArray("v")).ToList());
                    break;
                case "PublicMessage":
                    Public(p.ContainsKey("r") ? FindRoom(p.GetInt("r")) : c.Room, User(c), p.GetUtfString("m"), p.GetSFSObject("p"));
                    // Public messages also trigger the scripted replies for their text; a real
                    // SmartFoxServer 2X sends extension responses for a public message only when
                    // an extension handles it.
                    Reply(c, p.GetUtfString("m"), p.GetSFSObject("p"), data["replies"]?[p.GetUtfString("m")] ?? new JArray());
                    break;
                case "PrivateMessage":
                    SFSObject msg = O("s", User(c), "m", p.GetUtfString("m"), "p", p.GetSFSObject("p"));
                    clients.Where(to => to == c || to.Id == p.GetInt("rc")).ToList().ForEach(to => Send(to, "privateMessage", msg));
                    break;
                case "Extension":
                    // Extension commands are answered only from the replies table in sfs.json,
                    // where each entry may set room variables and send a response to the sender,
                    // the room or the others; a real SmartFoxServer 2X runs extension code
                    // instead, and a command with no entry gets no answer here.
                    Reply(c, cmd, p.GetSFSObject("p"), data["replies"]?[cmd] ?? new JArray());
                    break;
                case "InitUDP":
                    // No UDP channel is opened: the answer is a success flag over the TCP link,
                    // whereas a real SmartFoxServer 2X carries out a UDP handshake here.
                    Send(c, "udpInit", O("s", true));
                    break;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine($"! {a}: {e.Message}");
        }
    }

    private void Login(Client c, ISFSObject p, JToken data)
    {
        string zone = p.GetUtfString("zn");
        string code = p.GetSFSObject("p")?.GetUtfString("passcode");
        // Besides the zone, login needs a passcode listed in sfs.json inside the params object,
        // and the password field is never checked; a real SmartFoxServer 2X zone without a custom
        // login handler makes no such passcode check.
        string error = !data["zones"].Values<string>().Contains(zone) ? $"Zone {zone} does not exist"
            : !data["passcodes"].Values<string>().Contains(code) ? $"Invalid passcode {code}" : null;
        if (error != null)
        {
            Send(c, "loginError", O("m", error));
            return;
        }
        c.Zone = zone;
        c.Name = string.IsNullOrEmpty(p.GetUtfString("un")) ? "Guest#" + c.Id : p.GetUtfString("un");
        Send(c, "login", O("u", User(c), "z", zone));
    }

    private void Join(Client c, Room r)
    {
        if (r == null)
        {
            Send(c, "roomJoinError", O("m", "Room does not exist"));
            return;
        }
        Leave(c, true);
        r.Users.ForEach(to => Send(to, "userEnterRoom", O("r", r.Id, "u", User(c))));
        r.Users.Add(c);
        c.Room = r;
        Send(c, "roomJoin", O("room", O("i", r.Id, "n", r.Name, "v", Arr(r.Vars.Values), "u", Arr(r.Users.Select(u => User(u))))));
    }

    private void Leave(Client c, bool tellSelf)
    {
        Room r = c.Room;
        r?.Users.Where(to => tellSelf || to != c).ToList().ForEach(to => Send(to, "userExitRoom", O("r", r.Id, "u", c.Id)));
        r?.Users.Remove(c);
        c.Room = null;
    }

    private void Public(Room r, SFSObject sender, string message, ISFSObject data) =>
        r?.Users.ForEach(to => Send(to, "publicMessage", O("r", r.Id, "s", sender, "m", message, "p", data)));

    private void Reply(Client c, string cmd, ISFSObject p, JToken entries)
    {
        foreach (JToken e in entries)
        {
            if (e["rv"] is JObject rv)
            {
                SetRoomVars(c.Room, rv.Properties().Select(x => (ISFSObject)Var(x.Name, Program.Sfs(x.Value))).ToList());
            }
            if (e["cmd"] != null)
            {
                string to = (string)e["to"] ?? "me";
                ISFSObject rp = e["params"] != null ? Program.Obj(e["params"]) : p;
                IEnumerable<Client> targets = to == "me" ? new[] { c } : (c.Room?.Users ?? new List<Client>()).Where(u => to == "room" || u != c);
                targets.ToList().ForEach(t => Send(t, "extensionResponse", O("c", (string)e["cmd"], "p", rp)));
            }
        }
    }

    private void SetRoomVars(Room r, IList<ISFSObject> vars)
    {
        foreach (ISFSObject v in vars)
        {
            if (((SFSObject)v).Entries.First(e => e.Key == "v").Value.Type == SFSDataType.NULL)
            {
                r?.Vars.Remove(v.GetUtfString("n"));
            }
            else if (r != null)
            {
                r.Vars[v.GetUtfString("n")] = v;
            }
        }
        r?.Users.ForEach(to => Send(to, "roomVariablesUpdate", O("r", r.Id, "v", Arr(vars))));
    }

    private Room FindRoom(int id)
    {
        if (!rooms.TryGetValue(id, out Room r))
        {
            JToken d = Program.Load("sfs.json")["rooms"].FirstOrDefault(x => (int)x["id"] == id);
            if (d == null)
            {
                Console.WriteLine($"! no room {id} in sfs.json");
                return null;
            }
            r = rooms[id] = new Room { Id = id, Name = (string)d["name"] };
            foreach (JProperty v in ((JObject)d["vars"])?.Properties() ?? Enumerable.Empty<JProperty>())
            {
                r.Vars[v.Name] = Var(v.Name, Program.Sfs(v.Value));
            }
        }
        return r;
    }

    private static void Send(Client c, string action, SFSObject p)
    {
        try
        {
            Frame.Write(c.Stream, action, p);
        }
        catch (Exception e) when (e is System.IO.IOException || e is ObjectDisposedException)
        {
        }
    }

    private static SFSObject User(Client c, IEnumerable<ISFSObject> vars = null) => O("i", c.Id, "n", c.Name, "v", Arr(vars ?? c.Vars.Values));

    private static SFSObject Var(string name, SFSDataWrapper value)
    {
        SFSObject o = O("n", name, "p", true);
        o.Put("v", value);
        return o;
    }

    private static IEnumerable<ISFSObject> Items(ISFSArray a) => Enumerable.Range(0, a.Count).Select(a.GetSFSObject);

    private static SFSArray Arr(IEnumerable<ISFSObject> items)
    {
        SFSArray a = new SFSArray();
        foreach (ISFSObject o in items)
        {
            a.AddSFSObject(o);
        }
        return a;
    }

    private static SFSObject O(params object[] kv)
    {
        SFSObject o = new SFSObject();
        for (int i = 0; i < kv.Length; i += 2)
        {
            o.Put((string)kv[i], new SFSDataWrapper(kv[i + 1] switch
            {
                int => SFSDataType.INT,
                bool => SFSDataType.BOOL,
                string => SFSDataType.UTF_STRING,
                ISFSArray => SFSDataType.SFS_ARRAY,
                _ => SFSDataType.SFS_OBJECT
            }, kv[i + 1]));
        }
        return o;
    }

    private class Client
    {
        public int Id;
        public string Name;
        public string Zone;
        public System.IO.Stream Stream;
        public Room Room;
        public readonly Dictionary<string, ISFSObject> Vars = new Dictionary<string, ISFSObject>();
    }

    private class Room
    {
        public int Id;
        public string Name;
        public readonly Dictionary<string, ISFSObject> Vars = new Dictionary<string, ISFSObject>();
        public readonly List<Client> Users = new List<Client>();
    }
}
