// Stand-in for the SmartFoxServer 2X C# client API (Sfs2X.Entities): users and rooms as the client sees them.
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Entities
{
    public class User
    {
        private readonly Dictionary<string, UserVariable> variables = new Dictionary<string, UserVariable>();

        public User(int id, string name, bool isItMe)
        {
            Id = id;
            Name = name;
            IsItMe = isItMe;
        }

        public int Id { get; }
        public string Name { get; }
        public bool IsItMe { get; }
        public int PrivilegeId { get; set; }
        public Dictionary<string, object> Properties { get; } = new Dictionary<string, object>();

        public UserVariable GetVariable(string name) => variables.GetValueOrDefault(name);
        public List<UserVariable> GetVariables() => variables.Values.ToList();
        public void SetVariable(UserVariable v) => variables[v.Name] = v;
    }

    public class Room
    {
        private readonly Dictionary<string, RoomVariable> variables = new Dictionary<string, RoomVariable>();

        /// <summary>
        /// A Room here keeps only its id and drops the name the server sends, whereas the real Room
        /// also exposes Name.
        /// </summary>
        public Room(int id)
        {
            Id = id;
        }

        public int Id { get; }
        public bool IsJoined { get; internal set; }
        public List<User> UserList { get; } = new List<User>();

        public User GetUserById(int id) => UserList.Find(u => u.Id == id);
        public RoomVariable GetVariable(string name) => variables.GetValueOrDefault(name);
        public List<RoomVariable> GetVariables() => variables.Values.ToList();
        internal void SetVariable(RoomVariable v) => variables[v.Name] = v;
        internal void RemoveVariable(string name) => variables.Remove(name);
    }
}
