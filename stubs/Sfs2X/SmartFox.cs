// Stand-in for the SmartFoxServer 2X C# client API (Sfs2X): the SmartFox client over one TCP link to the server stand-in; events wait in a queue that ProcessEvents dispatches.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using Sfs2X.Util;

namespace Sfs2X
{
    public class SmartFox
    {
        private const string FRAME = "$frame";
        private readonly Dictionary<string, EventListenerDelegate> listeners = new Dictionary<string, EventListenerDelegate>();
        private readonly ConcurrentQueue<BaseEvent> events = new ConcurrentQueue<BaseEvent>();
        private readonly Dictionary<int, User> users = new Dictionary<int, User>();
        private readonly Dictionary<int, Room> rooms = new Dictionary<int, Room>();
        private TcpClient link;

        /// <summary>
        /// A fixed version string; the real client reports the version of the library build in use.
        /// </summary>
        public string Version => "1.8.0";
        /// <summary>
        /// Always "socket" here, while the real client reports another mode when it falls back to
        /// HTTP tunnelling.
        /// </summary>
        public string ConnectionMode => "socket";
        public bool ThreadSafeMode { get; set; } = true;
        public bool IsConnected { get; private set; }
        public User MySelf { get; private set; }

        public void AddEventListener(string type, EventListenerDelegate listener)
        {
            listeners.TryGetValue(type, out EventListenerDelegate d);
            listeners[type] = d + listener;
        }

        public void RemoveAllEventListeners() => listeners.Clear();

        public void Connect(ConfigData cfg)
        {
            TcpClient c = new TcpClient();
            link = c;
            new Thread(() => Run(c, cfg)) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Host and port are ignored and the request goes over the TCP link; the real client opens
        /// a UDP socket to that address.
        /// </summary>
        public void InitUDP(string host, int port) => Write("InitUDP", new SFSObject());

        public void Disconnect()
        {
            if (link == null)
            {
                return;
            }
            Lost("manual");
        }

        public void Send(IRequest request) => Write(request.Type.ToString(), request.Params);

        public void ProcessEvents()
        {
            for (int n = events.Count; n > 0 && events.TryDequeue(out BaseEvent evt); n--)
            {
                Fire(evt);
            }
        }

        internal void Dispatch(BaseEvent evt)
        {
            if (ThreadSafeMode)
            {
                events.Enqueue(evt);
            }
            else
            {
                Fire(evt);
            }
        }

        private void Run(TcpClient c, ConfigData cfg)
        {
            try
            {
                c.Connect(cfg.Host, cfg.Port);
                IsConnected = true;
                Dispatch(new SFSEvent(SFSEvent.CONNECTION, new Dictionary<string, object> { ["success"] = true }));
                NetworkStream s = c.GetStream();
                while (true)
                {
                    SFSObject f = Frame.Read(s);
                    if (f.GetUtfString("a") == "kick")
                    {
                        Lost("kick");
                        return;
                    }
                    Dispatch(new BaseEvent(FRAME, new Dictionary<string, object> { [FRAME] = f }));
                }
            }
            catch (Exception) when (link == c)
            {
                if (IsConnected)
                {
                    Lost("unknown");
                    return;
                }
                link = null;
                Dispatch(new SFSEvent(SFSEvent.CONNECTION, new Dictionary<string, object> { ["success"] = false, ["errorMessage"] = "connection refused" }));
            }
            catch (Exception)
            {
            }
        }

        private void Lost(string reason)
        {
            TcpClient c = link;
            link = null;
            IsConnected = false;
            c?.Close();
            Dispatch(new SFSEvent(SFSEvent.CONNECTION_LOST, new Dictionary<string, object> { ["reason"] = reason }));
        }

        private void Write(string action, ISFSObject p)
        {
            TcpClient c = link;
            try
            {
                if (IsConnected && c != null)
                {
                    Frame.Write(c.GetStream(), action, p);
                }
            }
            catch (Exception e) when (e is IOException || e is InvalidOperationException)
            {
            }
        }

        private void Fire(BaseEvent evt)
        {
            if (evt.Type == FRAME)
            {
                evt = Decode((ISFSObject)evt.Params[FRAME]);
            }
            if (listeners.TryGetValue(evt.Type, out EventListenerDelegate d))
            {
                d(evt);
            }
        }

        private BaseEvent Decode(ISFSObject f)
        {
            string type = f.GetUtfString("a");
            ISFSObject p = f.GetSFSObject("p");
            Dictionary<string, object> e = new Dictionary<string, object>();
            Room room = p.ContainsKey("r") ? rooms.GetValueOrDefault(p.GetInt("r")) : null;
            switch (type)
            {
                case SFSEvent.LOGIN:
                    users.Clear();
                    rooms.Clear();
                    MySelf = ReadUser(p.GetSFSObject("u"), true);
                    e["user"] = MySelf;
                    e["zone"] = p.GetUtfString("z");
                    // The login event's data is always an empty object here, whereas the real
                    // event carries the object the server sent back on login.
                    e["data"] = new SFSObject();
                    break;
                case SFSEvent.LOGIN_ERROR:
                case SFSEvent.ROOM_JOIN_ERROR:
                    e["errorMessage"] = p.GetUtfString("m");
                    break;
                case SFSEvent.UDP_INIT:
                    e["success"] = p.GetBool("s");
                    break;
                case SFSEvent.ROOM_JOIN:
                    e["room"] = ReadRoom(p.GetSFSObject("room"));
                    break;
                case SFSEvent.USER_ENTER_ROOM:
                    User entered = ReadUser(p.GetSFSObject("u"), false);
                    room.UserList.Add(entered);
                    e["user"] = entered;
                    e["room"] = room;
                    break;
                case SFSEvent.USER_EXIT_ROOM:
                    User left = users[p.GetInt("u")];
                    room.UserList.Remove(left);
                    if (left == MySelf)
                    {
                        room.IsJoined = false;
                        rooms.Remove(room.Id);
                    }
                    e["user"] = left;
                    e["room"] = room;
                    break;
                case SFSEvent.PUBLIC_MESSAGE:
                case SFSEvent.PRIVATE_MESSAGE:
                    e["sender"] = ReadUser(p.GetSFSObject("s"), false);
                    e["message"] = p.GetUtfString("m");
                    e["data"] = p.GetSFSObject("p");
                    e["room"] = room;
                    break;
                case SFSEvent.EXTENSION_RESPONSE:
                    e["cmd"] = p.GetUtfString("c");
                    e["params"] = p.GetSFSObject("p");
                    break;
                case SFSEvent.USER_VARIABLES_UPDATE:
                    User user = ReadUser(p.GetSFSObject("u"), false);
                    e["user"] = user;
                    e["changedVars"] = Names(p.GetSFSObject("u").GetSFSArray("v"));
                    break;
                case SFSEvent.ROOM_VARIABLES_UPDATE:
                    SetVars(room, p.GetSFSArray("v"));
                    e["room"] = room;
                    e["changedVars"] = Names(p.GetSFSArray("v"));
                    break;
            }
            return new SFSEvent(type, e);
        }

        private User ReadUser(ISFSObject o, bool me)
        {
            int id = o.GetInt("i");
            if (!users.TryGetValue(id, out User u))
            {
                u = new User(id, o.GetUtfString("n"), me);
                users[id] = u;
            }
            foreach (ISFSObject v in Vars(o.GetSFSArray("v")))
            {
                // A user variable arriving with a null value is stored with that null instead of
                // being removed, unlike room variables in SetVars and unlike the real client,
                // which deletes a user variable set to null.
                u.SetVariable(new SFSUserVariable(v.GetUtfString("n"), ValueOf(v)));
            }
            return u;
        }

        private Room ReadRoom(ISFSObject o)
        {
            Room room = new Room(o.GetInt("i")) { IsJoined = true };
            rooms[room.Id] = room;
            SetVars(room, o.GetSFSArray("v"));
            room.UserList.AddRange(Vars(o.GetSFSArray("u")).Select(u => ReadUser(u, false)));
            return room;
        }

        private static void SetVars(Room room, ISFSArray a)
        {
            foreach (ISFSObject v in Vars(a))
            {
                object val = ValueOf(v);
                if (val == null)
                {
                    room.RemoveVariable(v.GetUtfString("n"));
                }
                else
                {
                    room.SetVariable(new SFSRoomVariable(v.GetUtfString("n"), val) { IsPersistent = v.GetBool("p") });
                }
            }
        }

        private static IEnumerable<ISFSObject> Vars(ISFSArray a) => Enumerable.Range(0, a.Count).Select(a.GetSFSObject);
        private static List<string> Names(ISFSArray a) => Vars(a).Select(v => v.GetUtfString("n")).ToList();
        private static object ValueOf(ISFSObject v) => ((SFSObject)v).Entries.FirstOrDefault(e => e.Key == "v").Value?.Data;
    }
}
