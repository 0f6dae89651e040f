// Stand-in for uLobby's ServerRegistry: game servers connected to the lobby add themselves; the lobby keeps the list,
// passes it to every peer, and removes a server's entries when that peer leaves.
using System;
using System.Collections.Generic;
using uLink;
using UnityEngine;

namespace uLobby
{
    public class ServerInfo
    {
        internal readonly int id;
        public readonly LobbyPeer peer; // the server's peer, known in the lobby only
        public readonly string host;
        public readonly int port;
        public readonly object[] data;

        internal ServerInfo(int id, LobbyPeer peer, string host, int port, object[] data)
        {
            this.id = id;
            this.peer = peer;
            this.host = host;
            this.port = port;
            this.data = data;
        }
    }

    public static class ServerRegistry
    {
        static readonly List<ServerInfo> s_Servers = new List<ServerInfo>();
        static int s_NextId = 1;

        public static event Action<ServerInfo> OnServerAdded;
        public static event Action<ServerInfo> OnServerRemoved;

        public static void AddServer(string host, int port, params object[] data)
        {
            if (!Lobby.SendToLobby(LobbyKind.AddServer, host, port, data)) Debug.LogWarning("uLobby: AddServer without a lobby connection");
        }

        public static IEnumerable<ServerInfo> GetServers() { return s_Servers.ToArray(); }

        internal static bool Handle(LobbyPeer from, LobbyKind kind, BitStream msg)
        {
            switch (kind)
            {
                case LobbyKind.AddServer:
                    ServerInfo server = new ServerInfo(s_NextId++, from, msg.Read<string>(), msg.Read<int>(), msg.Read<object[]>());
                    Add(server);
                    foreach (LobbyPeer peer in Lobby.GetPeers()) Announce(peer, server);
                    return true;
                case LobbyKind.ServerAdded:
                    Add(new ServerInfo(msg.Read<int>(), null, msg.Read<string>(), msg.Read<int>(), msg.Read<object[]>()));
                    return true;
                case LobbyKind.ServerRemoved:
                    int id = msg.Read<int>();
                    Remove(s_Servers.Find(s => s.id == id));
                    return true;
            }
            return false;
        }

        static void Announce(LobbyPeer to, ServerInfo server)
        {
            Lobby.Send(to, LobbyKind.ServerAdded, server.id, server.host, server.port, server.data);
        }

        static void Add(ServerInfo server)
        {
            s_Servers.Add(server);
            if (OnServerAdded != null) OnServerAdded(server);
        }

        static void Remove(ServerInfo server)
        {
            if (server == null) return;
            s_Servers.Remove(server);
            if (OnServerRemoved != null) OnServerRemoved(server);
        }

        internal static void SendAll(LobbyPeer to) { foreach (ServerInfo server in s_Servers) Announce(to, server); }

        internal static void PeerLeft(LobbyPeer peer)
        {
            foreach (ServerInfo server in s_Servers.FindAll(s => s.peer == peer))
            {
                Remove(server);
                foreach (LobbyPeer other in Lobby.GetPeers()) Lobby.Send(other, LobbyKind.ServerRemoved, server.id);
            }
        }

        internal static void Clear() { s_Servers.Clear(); }
    }
}
