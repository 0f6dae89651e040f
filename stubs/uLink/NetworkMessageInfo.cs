// Stand-in for uLink's NetworkMessageInfo: who sent an RPC or a state update, when (Network.time at the sender), and through which view.
namespace uLink
{
    public class NetworkMessageInfo
    {
        public readonly NetworkPlayer sender;
        public readonly double timestamp;
        public readonly NetworkView networkView;

        internal NetworkMessageInfo(NetworkPlayer sender, double timestamp, NetworkView view)
        {
            this.sender = sender;
            this.timestamp = timestamp;
            networkView = view;
        }
    }
}
