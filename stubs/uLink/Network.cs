// Stand-in for uLink's Network: a server that clients connect to over TCP (loopback), network objects created on every
// side (Instantiate with proxy, owner and creator prefabs), RPCs routed through the server, and state synchronisation:
// at sendRate the server writes every view to its clients, and a client writes the views it owns to the server,
// through uLink_OnSerializeNetworkView. The uLink_On... callbacks go to the loaded scene's scripts as Unity messages.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Sockets;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace uLink
{
    public static class Network
    {
        enum Kind : byte { Hello, Welcome, Refuse, Bye, Instantiate, Destroy, Rpc, State }

        class Peer { public Link link; public NetworkPlayer player; public BitStream loginData; }

        // An instantiation the server keeps, so that players who connect later create the object too.
        class Spawn
        {
            public int viewID, group;
            public NetworkPlayer owner;
            public string proxyPath, ownerPath;
            public Vector3 position;
            public Quaternion rotation;
            public BitStream initialData;
        }

        static Listener s_Listener;
        static readonly Dictionary<Link, Peer> s_Peers = new Dictionary<Link, Peer>();
        static readonly List<Spawn> s_Spawns = new List<Spawn>();
        static readonly Dictionary<int, NetworkView> s_Views = new Dictionary<int, NetworkView>();
        static Link s_Server;
        static bool s_Connecting, s_Connected, s_Bye;
        static int s_MaxConnections, s_NextPlayer = 1, s_NextViewID = 1;
        static double s_NextSend;

        public static float sendRate = 15f;

        public static NetworkPlayer player { get; private set; }
        public static bool isServer { get { return s_Listener != null; } }
        public static bool isClient { get { return s_Connected; } }
        public static int listenPort { get { return s_Listener == null ? 0 : s_Listener.port; } }

        // One clock for every process on this machine, so timestamps from another side compare with it.
        public static double time { get { return Stopwatch.GetTimestamp() / (double)Stopwatch.Frequency; } }

        public static NetworkPlayer[] connections
        {
            get
            {
                if (s_Connected) return new[] { NetworkPlayer.server };
                List<NetworkPlayer> players = new List<NetworkPlayer>();
                foreach (Peer p in s_Peers.Values) players.Add(p.player);
                return players.ToArray();
            }
        }

        // ------------------------------------------------------------ server
        public static NetworkConnectionError InitializeServer(int maxConnections, int listenPort)
        {
            if (isServer || s_Server != null) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
            try { s_Listener = new Listener(listenPort, tcp => Link.Accepted(tcp, OnServerMessage, OnServerClosed)); }
            catch (SocketException e)
            {
                Debug.LogError("uLink: can't listen on port " + listenPort + ": " + e.Message);
                return NetworkConnectionError.CreateSocketOrThreadFailure;
            }
            s_MaxConnections = maxConnections;
            player = NetworkPlayer.server;
            Pump.Post(() => Invoker.Broadcast("uLink_OnServerInitialized", player));
            return NetworkConnectionError.NoError;
        }

        static void OnServerMessage(Link link, BitStream msg)
        {
            Kind kind = (Kind)msg.Read<byte>();
            Peer peer;
            s_Peers.TryGetValue(link, out peer);
            if (kind == Kind.Hello && peer == null && isServer)
            {
                msg.Read<string>(); // the password: this server asks for none
                BitStream login = msg.Read<BitStream>();
                if (s_Peers.Count >= s_MaxConnections)
                {
                    link.Send(Message(Kind.Refuse, (int)NetworkConnectionError.TooManyConnectedPlayers));
                    link.Close();
                    return;
                }
                peer = new Peer { link = link, player = new NetworkPlayer(s_NextPlayer++), loginData = login };
                s_Peers[link] = peer;
                link.Send(Message(Kind.Welcome, peer.player.id));
                foreach (Spawn s in s_Spawns) link.Send(SpawnMessage(s, peer.player));
                s_NextSend = 0; // the new player gets every view's state right behind the objects, before their Start
                SendStates();
                Invoker.Broadcast("uLink_OnPlayerConnected", peer.player);
            }
            else if (peer == null) return;
            else if (kind == Kind.Bye) Drop(peer);
            else if (kind == Kind.Rpc) ReceiveRPC(msg, peer.player);
            else if (kind == Kind.State) ReceiveState(msg, peer.player);
        }

        static void OnServerClosed(Link link)
        {
            Peer peer;
            if (s_Peers.TryGetValue(link, out peer)) Drop(peer);
        }

        static void Drop(Peer peer)
        {
            s_Peers.Remove(peer.link);
            peer.link.Close();
            Invoker.Broadcast("uLink_OnPlayerDisconnected", peer.player);
        }

        static Peer PeerOf(NetworkPlayer p)
        {
            foreach (Peer peer in s_Peers.Values) if (peer.player == p) return peer;
            return null;
        }

        internal static BitStream LoginDataOf(NetworkPlayer p)
        {
            Peer peer = PeerOf(p);
            return peer == null ? null : peer.loginData;
        }

        public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification)
        {
            if (!isServer) { if (target == NetworkPlayer.server) Disconnect(); return; }
            Peer peer = PeerOf(target);
            if (peer == null) return;
            if (sendDisconnectionNotification) peer.link.Send(Message(Kind.Bye));
            Drop(peer);
        }

        public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification, int timeout)
        {
            CloseConnection(target, sendDisconnectionNotification);
        }

        // ------------------------------------------------------------ client
        public static NetworkConnectionError Connect(string host, int remotePort)
        {
            return Connect(host, remotePort, string.Empty);
        }

        // The login data reaches the server as the player's loginData.
        public static NetworkConnectionError Connect(string host, int remotePort, string password, params object[] loginData)
        {
            if (isServer || s_Server != null || s_Connecting) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
            s_Connecting = true;
            s_Bye = false;
            BitStream login = new BitStream();
            foreach (object value in loginData) login.WriteObject(value);
            Link.Connect(host, remotePort, OnClientMessage, OnClientClosed,
                link =>
                {
                    if (!s_Connecting) { link.Close(); return; }
                    s_Server = link;
                    link.Send(Message(Kind.Hello, password ?? string.Empty, login));
                },
                error =>
                {
                    s_Connecting = false;
                    Debug.LogWarning("uLink: can't connect to " + host + ":" + remotePort + ": " + error);
                    Invoker.Broadcast("uLink_OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
                });
            return NetworkConnectionError.NoError;
        }

        public static NetworkConnectionError Connect(HostData host) { return Connect(host.ipAddress, host.port); }
        public static NetworkConnectionError Connect(HostData host, string password, params object[] loginData)
        {
            return Connect(host.ipAddress, host.port, password, loginData);
        }

        static void OnClientMessage(Link link, BitStream msg)
        {
            if (link != s_Server) return;
            Kind kind = (Kind)msg.Read<byte>();
            switch (kind)
            {
                case Kind.Welcome:
                    player = new NetworkPlayer(msg.Read<int>());
                    s_Connecting = false;
                    s_Connected = true;
                    Invoker.Broadcast("uLink_OnConnectedToServer", link.remote);
                    break;
                case Kind.Refuse:
                    s_Connecting = false;
                    s_Server = null;
                    link.Close();
                    Invoker.Broadcast("uLink_OnFailedToConnect", (NetworkConnectionError)msg.Read<int>());
                    break;
                case Kind.Bye: s_Bye = true; break;
                case Kind.Instantiate:
                    Spawn s = new Spawn
                    {
                        viewID = msg.Read<int>(), owner = new NetworkPlayer(msg.Read<int>()), ownerPath = msg.Read<string>(),
                        position = msg.Read<Vector3>(), rotation = msg.Read<Quaternion>(), group = msg.Read<int>(),
                        initialData = msg.Read<BitStream>()
                    };
                    if (s.ownerPath != null) Create(Resources.Load(s.ownerPath), s);
                    break;
                case Kind.Destroy:
                    NetworkView view;
                    if (s_Views.TryGetValue(msg.Read<int>(), out view)) { Unregister(view); Object.Destroy(view.gameObject); }
                    break;
                case Kind.Rpc: ReceiveRPC(msg, NetworkPlayer.server); break;
                case Kind.State: ReceiveState(msg, NetworkPlayer.server); break;
            }
        }

        static void OnClientClosed(Link link)
        {
            if (link != s_Server) return;
            s_Server = null;
            bool wasConnected = s_Connected;
            s_Connected = s_Connecting = false;
            player = NetworkPlayer.server;
            if (wasConnected)
                Invoker.Broadcast("uLink_OnDisconnectedFromServer", s_Bye ? NetworkDisconnection.Disconnected : NetworkDisconnection.LostConnection);
            else Invoker.Broadcast("uLink_OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
        }

        public static void Disconnect() { Disconnect(0); }

        /// <summary>
        /// The timeout is ignored in this stub: the Bye messages go out and every link closes at
        /// once, where uLink waits up to that many milliseconds for the disconnection notification
        /// to be delivered.
        /// </summary>
        public static void Disconnect(int timeout)
        {
            if (isServer)
            {
                foreach (Peer peer in s_Peers.Values) { peer.link.Send(Message(Kind.Bye)); peer.link.Close(); }
                s_Peers.Clear();
                s_Spawns.Clear();
                s_Listener.Stop();
                s_Listener = null;
            }
            else if (s_Server != null)
            {
                Link link = s_Server;
                s_Server = null;
                link.Send(Message(Kind.Bye));
                link.Close();
                bool wasConnected = s_Connected;
                s_Connected = s_Connecting = false;
                player = NetworkPlayer.server;
                if (wasConnected) Invoker.Broadcast("uLink_OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
            }
        }

        // ------------------------------------------------------------ network objects
        // On the server: the creator prefab here, and on each client the owner prefab (for the owner) or the proxy prefab.
        public static Object Instantiate(NetworkPlayer owner, Object proxyPrefab, Object ownerPrefab, Object creatorPrefab,
                                         Vector3 position, Quaternion rotation, NetworkGroup group, params object[] initialData)
        {
            if (s_Connected || s_Connecting) { Debug.LogError("uLink: only the server instantiates network objects"); return null; }
            BitStream data = new BitStream();
            foreach (object value in initialData) data.WriteObject(value);
            while (s_Views.ContainsKey(s_NextViewID)) s_NextViewID++;
            Spawn s = new Spawn
            {
                viewID = s_NextViewID++, owner = owner, proxyPath = PathOf(proxyPrefab), ownerPath = PathOf(ownerPrefab),
                position = position, rotation = rotation, group = group.id, initialData = data
            };
            s_Spawns.Add(s);
            foreach (Peer peer in s_Peers.Values) peer.link.Send(SpawnMessage(s, peer.player));
            return Create(creatorPrefab, s);
        }

        static BitStream SpawnMessage(Spawn s, NetworkPlayer to)
        {
            return Message(Kind.Instantiate, s.viewID, s.owner.id, to == s.owner ? s.ownerPath : s.proxyPath,
                           s.position, s.rotation, s.group, s.initialData);
        }

        // The clone gets its NetworkView set up before its scripts wake, so Awake already sees the view id and owner.
        static Object Create(Object prefab, Spawn s)
        {
            GameObject source = prefab as GameObject ?? (prefab as Component)?.gameObject;
            if (source == null) { Debug.LogError("uLink: no prefab to instantiate for view " + s.viewID); return null; }
            bool active = source.activeSelf;
            source.SetActive(false);
            GameObject go = (GameObject)Object.Instantiate(source, s.position, s.rotation);
            source.SetActive(active);
            NetworkView view = go.GetComponent<NetworkView>() ?? go.AddComponent<NetworkView>();
            view.owner = s.owner;
            view.group = s.group;
            view.initialData = s.initialData;
            view.viewID = new NetworkViewID(s.viewID);
            go.SetActive(active);
            NetworkMessageInfo info = new NetworkMessageInfo(NetworkPlayer.server, time, view);
            foreach (UnityEngine.MonoBehaviour script in go.GetComponents<UnityEngine.MonoBehaviour>())
                Invoker.Call(script, "uLink_OnNetworkInstantiate", new object[0], info, false);
            return prefab is Component ? go.GetComponent(prefab.GetType()) : go;
        }

        // A prefab is named across processes by its resource path (the path Resources.Load took it from); a prefab that
        // was not loaded from a path goes by its name.
        static string PathOf(Object prefab)
        {
            GameObject go = prefab as GameObject ?? (prefab as Component)?.gameObject;
            if (go == null) return null;
            return Engine.ResourcePath(go) ?? go.name;
        }

        public static void Destroy(GameObject go)
        {
            NetworkView view = go.GetComponent<NetworkView>();
            if (view != null) Destroy(view); else Object.Destroy(go);
        }

        public static void Destroy(NetworkView view)
        {
            int id = view.viewID.id;
            if (isServer)
            {
                s_Spawns.RemoveAll(s => s.viewID == id);
                foreach (Peer peer in s_Peers.Values) peer.link.Send(Message(Kind.Destroy, id));
            }
            Unregister(view);
            Object.Destroy(view.gameObject);
        }

        public static void DestroyPlayerObjects(NetworkPlayer owner)
        {
            foreach (NetworkView view in new List<NetworkView>(s_Views.Values))
                if (view && view.owner == owner) Destroy(view);
            RemoveRPCs(owner);
        }

        // Forgets the player's kept instantiations, so players who connect later don't create them.
        public static void RemoveRPCs(NetworkPlayer owner) { s_Spawns.RemoveAll(s => s.owner == owner); }

        internal static void Register(NetworkView view) { if (view.viewID.id != 0) s_Views[view.viewID.id] = view; }

        internal static void Unregister(NetworkView view)
        {
            NetworkView known;
            if (s_Views.TryGetValue(view.viewID.id, out known) && ReferenceEquals(known, view)) s_Views.Remove(view.viewID.id);
        }

        // ------------------------------------------------------------ RPCs
        // mode is an RPCMode, or -1 with a target player. A client sends through the server, which runs what is its own
        // and passes the rest on.
        internal static void SendRPC(NetworkView view, string name, int mode, int target, object[] args)
        {
            BitStream packed = new BitStream();
            foreach (object value in args) packed.WriteObject(value);
            Route(view.viewID.id, name, player, time, mode, target, packed);
        }

        static void ReceiveRPC(BitStream msg, NetworkPlayer from)
        {
            int viewID = msg.Read<int>();
            string name = msg.Read<string>();
            NetworkPlayer sender = new NetworkPlayer(msg.Read<int>());
            double stamp = msg.Read<double>();
            int mode = msg.Read<int>(), target = msg.Read<int>();
            Route(viewID, name, isServer ? from : sender, stamp, mode, target, msg.Read<BitStream>());
        }

        static void Route(int viewID, string name, NetworkPlayer sender, double stamp, int mode, int target, BitStream args)
        {
            NetworkView view;
            s_Views.TryGetValue(viewID, out view);
            int owner = view ? view.owner.id : 0, me = player.id;
            bool all = mode == (int)RPCMode.All, others = mode == (int)RPCMode.Others;
            bool toMe = all || (others && sender.id != me) || (mode == (int)RPCMode.Server && me == 0)
                        || (mode == (int)RPCMode.Owner && owner == me) || (mode < 0 && target == me);
            if (isServer)
            {
                BitStream msg = null;
                foreach (Peer peer in s_Peers.Values)
                {
                    int id = peer.player.id;
                    if (id != sender.id && (all || others || (mode == (int)RPCMode.Owner && owner == id) || (mode < 0 && target == id)))
                        peer.link.Send(msg ?? (msg = Message(Kind.Rpc, viewID, name, sender.id, stamp, mode, target, args)));
                }
            }
            else if (s_Connected && sender.id == me)
            {
                if (all || others || mode == (int)RPCMode.Server || (mode == (int)RPCMode.Owner && owner != me) || (mode < 0 && target != me))
                    s_Server.Send(Message(Kind.Rpc, viewID, name, sender.id, stamp, mode, target, args));
            }
            if (!toMe) return;
            if (!view) { Debug.LogWarning("uLink: RPC " + name + " for unknown view " + viewID); return; }
            BitStream reader = new BitStream(args.ToArray());
            List<object> values = new List<object>();
            while (!reader.atEnd) values.Add(reader.ReadObject());
            NetworkMessageInfo info = new NetworkMessageInfo(sender, stamp, view);
            bool found = false;
            foreach (UnityEngine.MonoBehaviour script in view.GetComponents<UnityEngine.MonoBehaviour>())
                found |= Invoker.Call(script, name, values.ToArray(), info, true);
            if (!found) Debug.LogError("uLink: no [RPC] method " + name + "(" + string.Join(", ", values.ConvertAll(v => v == null ? "null" : v.GetType().Name)) + ") on " + view.name);
        }

        // ------------------------------------------------------------ state synchronisation
        internal static void SendStates()
        {
            if (!isServer && !s_Connected) return;
            double now = time;
            if (now < s_NextSend) return;
            s_NextSend = now + 1.0 / Math.Max(1f, sendRate);
            foreach (NetworkView view in new List<NetworkView>(s_Views.Values))
            {
                if (!view || view.stateSynchronization == NetworkStateSynchronization.Off) continue;
                if (isServer ? s_Peers.Count == 0 : !view.isOwner) continue;
                BitStream stream = new BitStream();
                Serialize(view, stream, new NetworkMessageInfo(player, now, view));
                if (!stream.hasData) continue;
                BitStream msg = Message(Kind.State, view.viewID.id, now, stream);
                if (isServer) foreach (Peer peer in s_Peers.Values) peer.link.Send(msg);
                else s_Server.Send(msg);
            }
        }

        static void ReceiveState(BitStream msg, NetworkPlayer from)
        {
            int viewID = msg.Read<int>();
            double stamp = msg.Read<double>();
            BitStream stream = msg.Read<BitStream>();
            NetworkView view;
            if (!s_Views.TryGetValue(viewID, out view) || !view) return;
            if (isServer && view.owner != from) return; // only its owner sends a view's state to the server
            Serialize(view, stream, new NetworkMessageInfo(from, stamp, view));
        }

        static void Serialize(NetworkView view, BitStream stream, NetworkMessageInfo info)
        {
            foreach (UnityEngine.MonoBehaviour script in view.GetComponents<UnityEngine.MonoBehaviour>())
                Invoker.Call(script, "uLink_OnSerializeNetworkView", new object[] { stream }, info, false);
        }

        static BitStream Message(Kind kind, params object[] values)
        {
            BitStream msg = new BitStream();
            msg.WriteObject((byte)kind);
            foreach (object value in values) msg.WriteObject(value);
            return msg;
        }
    }
}
