// Stand-in for uLobby's Lobby: the lobby program listens (InitializeLobby), clients and game servers connect to it over
// TCP (loopback); RPCs by name carry values (the project's RPC "L" a BitStream) both ways, and the uLobby_On... callbacks
// go to the listeners added with AddListener. Everything received is handled on the engine's main thread.
using System.Collections.Generic;
using uLink;
using UnityEngine;

namespace uLobby
{
    internal enum LobbyKind : byte
    {
        Hello, Welcome, Rpc, Register, LogIn, Registered, RegisterFailed, LoggedIn, LogInFailed, AddServer, ServerAdded, ServerRemoved
    }

    public static class Lobby
    {
        static readonly List<object> s_Listeners = new List<object>();
        static readonly Dictionary<Link, LobbyPeer> s_Peers = new Dictionary<Link, LobbyPeer>();
        static Listener s_Listener;
        static Link s_Link;
        static int s_MaxConnections;

        public static LobbyConnectionStatus connectionStatus { get; private set; }
        public static bool isConnected { get { return connectionStatus == LobbyConnectionStatus.Connected; } }

        public static void AddListener(object listener) { if (!s_Listeners.Contains(listener)) s_Listeners.Add(listener); }
        public static void RemoveListener(object listener) { s_Listeners.Remove(listener); }

        // ------------------------------------------------------------ the lobby program
        // Accounts are kept in the database at dbHost:dbPort (the uGameDB stand-in).
        public static void InitializeLobby(int maxConnections, int listenPort, string dbHost, int dbPort)
        {
            try { s_Listener = new Listener(listenPort, tcp => Link.Accepted(tcp, OnLobbyMessage, OnLobbyClosed)); }
            catch (System.Net.Sockets.SocketException e) { Debug.LogError("uLobby: can't listen on port " + listenPort + ": " + e.Message); return; }
            s_MaxConnections = maxConnections;
            uGameDB.Database.AddNode("uLobby", dbHost, dbPort, 1, 5000, 5000);
            uGameDB.Database.Connect(() => { }, error => Debug.LogError("uLobby: no account database: " + error));
            connectionStatus = LobbyConnectionStatus.Connected;
            Pump.Post(() => Notify("uLobby_OnLobbyInitialized", null));
        }

        static void OnLobbyMessage(Link link, BitStream msg)
        {
            LobbyKind kind = (LobbyKind)msg.Read<byte>();
            LobbyPeer peer;
            s_Peers.TryGetValue(link, out peer);
            if (kind == LobbyKind.Hello && peer == null)
            {
                if (s_Peers.Count >= s_MaxConnections) { link.Close(); return; }
                peer = new LobbyPeer(link, (LobbyPeerType)msg.Read<int>());
                s_Peers[link] = peer;
                Send(peer, LobbyKind.Welcome);
                ServerRegistry.SendAll(peer);
            }
            else if (peer == null) return;
            else if (kind == LobbyKind.Rpc) ReceiveRPC(peer, msg);
            else if (!AccountManager.Handle(peer, kind, msg)) ServerRegistry.Handle(peer, kind, msg);
        }

        static void OnLobbyClosed(Link link)
        {
            LobbyPeer peer;
            if (!s_Peers.TryGetValue(link, out peer)) return;
            s_Peers.Remove(link);
            AccountManager.PeerLeft(peer);
            ServerRegistry.PeerLeft(peer);
        }

        // ------------------------------------------------------------ clients and game servers
        public static void ConnectAsClient(string host, int port) { Connect(host, port, LobbyPeerType.TypeClient); }
        public static void ConnectAsServer(string host, int port) { Connect(host, port, LobbyPeerType.TypeServer); }

        static void Connect(string host, int port, LobbyPeerType type)
        {
            if (connectionStatus != LobbyConnectionStatus.Disconnected) return;
            connectionStatus = LobbyConnectionStatus.Connecting;
            Link.Connect(host, port, OnPeerMessage, OnPeerClosed,
                link =>
                {
                    if (connectionStatus != LobbyConnectionStatus.Connecting || s_Link != null) { link.Close(); return; }
                    s_Link = link;
                    link.Send(Message(LobbyKind.Hello, (int)type));
                },
                error =>
                {
                    connectionStatus = LobbyConnectionStatus.Disconnected;
                    Debug.LogWarning("uLobby: can't connect to " + host + ":" + port + ": " + error);
                });
        }

        static void OnPeerMessage(Link link, BitStream msg)
        {
            if (link != s_Link) return;
            LobbyKind kind = (LobbyKind)msg.Read<byte>();
            if (kind == LobbyKind.Welcome)
            {
                LobbyPeer.lobby = new LobbyPeer(link, LobbyPeerType.TypeLobby);
                connectionStatus = LobbyConnectionStatus.Connected;
                Notify("uLobby_OnConnected", null);
            }
            else if (LobbyPeer.lobby == null) return;
            else if (kind == LobbyKind.Rpc) ReceiveRPC(LobbyPeer.lobby, msg);
            else if (!AccountManager.Handle(LobbyPeer.lobby, kind, msg)) ServerRegistry.Handle(LobbyPeer.lobby, kind, msg);
        }

        static void OnPeerClosed(Link link) { if (link == s_Link) Dropped(); }

        static void Dropped()
        {
            Link link = s_Link;
            s_Link = null;
            bool wasConnected = isConnected;
            connectionStatus = LobbyConnectionStatus.Disconnected;
            LobbyPeer.lobby = null;
            if (link != null) link.Close();
            AccountManager.Left();
            ServerRegistry.Clear();
            if (wasConnected) Notify("uLobby_OnDisconnected", null);
        }

        public static void DisconnectImmediate()
        {
            if (s_Listener == null) { Dropped(); return; }
            foreach (Link link in s_Peers.Keys) link.Close();
            s_Peers.Clear();
            s_Listener.Stop();
            s_Listener = null;
            connectionStatus = LobbyConnectionStatus.Disconnected;
        }

        // In the lobby: the connected peers; elsewhere: the lobby.
        public static List<LobbyPeer> GetPeers()
        {
            if (s_Listener != null) return new List<LobbyPeer>(s_Peers.Values);
            List<LobbyPeer> peers = new List<LobbyPeer>();
            if (LobbyPeer.lobby != null) peers.Add(LobbyPeer.lobby);
            return peers;
        }

        // ------------------------------------------------------------ RPCs and callbacks
        // Runs on the target's listeners every method of that name that takes the arguments (with the
        // LobbyMessageInfo after them, when the method asks for it).
        public static void RPC(string methodName, LobbyPeer target, params object[] args)
        {
            if (target == null) { Debug.LogWarning("uLobby: RPC " + methodName + " to no peer"); return; }
            BitStream packed = new BitStream();
            foreach (object value in args) packed.WriteObject(value);
            Send(target, LobbyKind.Rpc, methodName, packed);
        }

        static void ReceiveRPC(LobbyPeer from, BitStream msg)
        {
            string name = msg.Read<string>();
            BitStream packed = msg.Read<BitStream>();
            List<object> values = new List<object>();
            while (!packed.atEnd) values.Add(packed.ReadObject());
            LobbyMessageInfo info = new LobbyMessageInfo(from);
            bool found = false;
            foreach (object listener in Listeners()) found |= Invoker.Call(listener, name, values.ToArray(), info, false);
            if (!found) Debug.LogError("uLobby: no listener takes RPC " + name);
        }

        static void Notify(string name, object arg)
        {
            foreach (object listener in Listeners()) Invoker.Call(listener, name, new object[0], arg, false);
        }

        static List<object> Listeners()
        {
            s_Listeners.RemoveAll(l => l is Object o && !o);
            return new List<object>(s_Listeners);
        }

        internal static void Send(LobbyPeer to, LobbyKind kind, params object[] values) { to.link.Send(Message(kind, values)); }

        internal static bool SendToLobby(LobbyKind kind, params object[] values)
        {
            if (LobbyPeer.lobby == null) return false;
            Send(LobbyPeer.lobby, kind, values);
            return true;
        }

        static BitStream Message(LobbyKind kind, params object[] values)
        {
            BitStream msg = new BitStream();
            msg.WriteObject((byte)kind);
            foreach (object value in values) msg.WriteObject(value);
            return msg;
        }
    }
}
