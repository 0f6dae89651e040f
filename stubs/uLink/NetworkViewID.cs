// Stand-in for uLink's NetworkViewID: the number that names one network object on every side.
using System;

namespace uLink
{
    public struct NetworkViewID : IEquatable<NetworkViewID>
    {
        public readonly int id;

        public NetworkViewID(int id) { this.id = id; }

        public static readonly NetworkViewID unassigned = new NetworkViewID(0);

        public bool Equals(NetworkViewID other) { return id == other.id; }
        public override bool Equals(object obj) { return obj is NetworkViewID v && v.id == id; }
        public override int GetHashCode() { return id; }
        public static bool operator ==(NetworkViewID a, NetworkViewID b) { return a.id == b.id; }
        public static bool operator !=(NetworkViewID a, NetworkViewID b) { return a.id != b.id; }
        public override string ToString() { return id.ToString(); }
    }
}
