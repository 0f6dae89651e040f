// Stand-in for uLink's NetworkView: the component that names a network object on every side (viewID), knows its owner,
// sends RPCs by method name to the [RPC] methods of the scripts on its object, and takes part in state synchronisation.
using UnityEngine;

namespace uLink
{
    public class NetworkView : UnityEngine.MonoBehaviour
    {
        NetworkViewID m_ViewID;

        public NetworkStateSynchronization stateSynchronization = NetworkStateSynchronization.ReliableDeltaCompressed;

        // Setting it by hand gives a scene object the same id on every side.
        public NetworkViewID viewID
        {
            get { return m_ViewID; }
            set { Network.Unregister(this); m_ViewID = value; Network.Register(this); }
        }

        public NetworkPlayer owner { get; internal set; }
        public NetworkGroup group { get; internal set; }
        public BitStream initialData { get; internal set; }

        public bool isOwner { get { return owner == Network.player; } }
        public bool isMine { get { return isOwner; } }

        public void RPC(string methodName, RPCMode mode, params object[] args) { Network.SendRPC(this, methodName, (int)mode, -1, args); }
        public void RPC(string methodName, NetworkPlayer target, params object[] args) { Network.SendRPC(this, methodName, -1, target.id, args); }

        void OnDestroy() { Network.Unregister(this); }
    }
}
