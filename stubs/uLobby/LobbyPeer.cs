// Stand-in for uLobby's LobbyPeer: one end of a lobby connection (on a client or server: the lobby; in the lobby: each peer).
using System.Net;

namespace uLobby
{
    public class LobbyPeer
    {
        // The lobby this process is connected to, or null.
        public static LobbyPeer lobby { get; internal set; }

        public IPEndPoint endpoint { get; }
        public LobbyPeerType type { get; }

        internal readonly uLink.Link link;
        internal Account account;

        internal LobbyPeer(uLink.Link link, LobbyPeerType type)
        {
            this.link = link;
            endpoint = link.remote;
            this.type = type;
        }

        public override string ToString() { return type + " " + endpoint; }
    }

    public enum LobbyPeerType { TypeLobby, TypeClient, TypeServer }

    public class LobbyMessageInfo
    {
        public readonly LobbyPeer sender;

        internal LobbyMessageInfo(LobbyPeer sender) { this.sender = sender; }
    }

    // IsConnected is another name of Connected.
    public enum LobbyConnectionStatus { Disconnected, Connecting, Connected, IsConnected = Connected }
}
