// Stand-in for uLink's NetworkGroup: the number of the group a network object belongs to (recorded; every client sees every group).
namespace uLink
{
    public struct NetworkGroup
    {
        public readonly int id;

        public NetworkGroup(int id) { this.id = id; }

        public static readonly NetworkGroup unassigned = new NetworkGroup(0);

        public static implicit operator NetworkGroup(int id) { return new NetworkGroup(id); }
        public static implicit operator int(NetworkGroup group) { return group.id; }
        public override string ToString() { return id.ToString(); }
    }
}
