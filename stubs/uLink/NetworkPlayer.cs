// Stand-in for uLink's NetworkPlayer: a connection's number (the server is 0), its login data and the data the game keeps on it.
using System;
using System.Collections.Generic;

namespace uLink
{
    public struct NetworkPlayer : IEquatable<NetworkPlayer>
    {
        static readonly Dictionary<int, object> s_LocalData = new Dictionary<int, object>();

        public readonly int id;

        public NetworkPlayer(int id) { this.id = id; }

        public static readonly NetworkPlayer server = new NetworkPlayer(0);
        public static readonly NetworkPlayer unassigned = new NetworkPlayer(-1);

        // The values the player passed to Network.Connect, read in the order written (one stream per connection).
        public BitStream loginData { get { return Network.LoginDataOf(this); } }

        public object localData
        {
            get { object v; s_LocalData.TryGetValue(id, out v); return v; }
            set { s_LocalData[id] = value; }
        }

        public bool Equals(NetworkPlayer other) { return id == other.id; }
        public override bool Equals(object obj) { return obj is NetworkPlayer p && p.id == id; }
        public override int GetHashCode() { return id; }
        public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.id == b.id; }
        public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.id != b.id; }
        public override string ToString() { return id.ToString(); }
    }
}
