/*
 * Runs the lobby server's entry point: at startup it connects to the Riak database nodes, starts
 * the uLobby listener and subscribes to account and game-server events. Logins and logouts keep
 * tables keyed by account and by client peer in step, and the command handler and match-making
 * read those tables later. Every client message arrives through the RPC L, is rebuilt into a
 * command and passed to LobbyCmdHandler. LobbyTeamMatch is advanced once per frame from Update.
 * Game servers register through ServerRegistry and then announce their id, which hands them their
 * pending match.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using uLobby;

public class BasicLobby : MonoBehaviour
{
    private LobbyCmdHandler TheLobbyCmdHandler;
    /// <summary>
    /// Set in Awake; GameSessionInfo reaches the lobby's maps through it.
    /// </summary>
    public static BasicLobby Singleton;

    // Override this settings for YOUR needs. Better to use inspector instead
	public int listenPort = 45000;
	public string uZoneHost = "127.0.0.1";
	public int uZonePort = 12345;
    public static int ServerPort = 7101;
    /// <summary>
    /// Filled by OnServerAdded and emptied by OnServerRemoved; GameSessionInfo.AssignGameServer
    /// looks up a game server's ServerInfo here by peer.
    /// </summary>
    public Dictionary<LobbyPeer, ServerInfo> PeerServerMap = new Dictionary<LobbyPeer, ServerInfo>();
    /// <summary>
    /// Maps a server id string to the peer that last announced it; written only in OnServerIDCmd.
    /// </summary>
    public static Dictionary<string, LobbyPeer> ServerMap = new Dictionary<string, LobbyPeer>();
    /// <summary>
    /// Holds one profile summary per logged-in client peer, set at login and read by the command
    /// handler for inventory, money and card requests.
    /// </summary>
    public Dictionary<LobbyPeer, PlayerDBSummary> PeerPlayerDBMap = new Dictionary<LobbyPeer, PlayerDBSummary>();

    public Dictionary<Account,PlayerInformation> AccountPlayerMap = new Dictionary<Account, PlayerInformation>();
    public RiakDataBaseComponent TheDataBase { get; set; }
    public LobbyTeamMatch TheTeamMatcher { get; set; }

    public void Awake()
    {
        Singleton = this;
        TheTeamMatcher = new LobbyTeamMatch();

        MyGameDBConnection.UseDatabase = Configuration.Singleton.ServerConnectToDB;
        GameUtil.TheApplication = ApplicationEnum.Lobby;

        // The GameObject must carry a RiakDataBaseComponent, because the next line subscribes to
        // its login event.
        this.TheDataBase = this.gameObject.GetComponent(typeof(RiakDataBaseComponent)) as RiakDataBaseComponent;
        this.TheDataBase.OnPlayerLoginDBEvent += ServerSlotManager.Singleton.DBLoginCallBack;

    }

    public void Start()
    {
		// Set BasicLobby as lobby listener
		Lobby.AddListener(this);

        // Must run before any login is handled: the constructor sets LobbyCmdHandler.Singleton,
        // which OnAccountLoggedIn uses.
        this.TheLobbyCmdHandler = new LobbyCmdHandler(this);

        List<RiakNode> LobbyNode = RiakNodeManager.Singleton.GetRiakNodes();
        int nodeId = 0;

        Debug.Log("UniqueId " + LobbyNode[nodeId].UniqueId);
        // The first Riak node from the node manager serves the lobby's own storage.
        Lobby.InitializeLobby(1024, listenPort, LobbyNode[nodeId].HostName, LobbyNode[nodeId].RiakPbcPort);

		// Subscribe to account events
		AccountManager.OnAccountLoggedIn += this.OnAccountLoggedIn;
		AccountManager.OnLogInFailed += this.OnAccountLoggedInFail;
		AccountManager.OnAccountLoggedOut += this.OnAccountLoggedOut;

		// subscribe to the server events
		ServerRegistry.OnServerAdded += OnServerAdded;
		ServerRegistry.OnServerRemoved += OnServerRemoved;
    }

    void Update()
    {
        TheTeamMatcher.Update();
    }

    void uLobby_OnLobbyInitialized()
    {
        Debug.Log("Lobby initialized");
        // Clears uGameDB's node list so that each node from the manager is registered once, then
        // connects; the outcome goes to OnDBConnect or OnDBError.
        uGameDB.Database.Disconnect();
        uGameDB.Database.RemoveAllNodes();

        List<RiakNode> nodes = RiakNodeManager.Singleton.GetRiakNodes();
        for (int i = 0; i < nodes.Count; i++)
        {
            Debug.Log("UniqueId " + nodes[i].UniqueId);
            uGameDB.Database.AddNode(nodes[i].UniqueId, nodes[i].HostName, nodes[i].RiakPbcPort, nodes[i].SocketPoolSize, 5000, 5000);
        }
        uGameDB.Database.Connect(OnDBConnect, OnDBError);
    }

    void OnDBConnect()
    {
        Debug.Log("Link to Cluster OnDBConnect successful");
    }

    void OnDBError(string error)
    {
        Debug.LogError("Link to Cluster Connect error: " + error);
    }

    void OnAccountLoggedIn(Account account)
    {
        LobbyPeer lp = AccountManager.Master.GetLoggedInPeer(account);
        PlayerInformation pi = new PlayerInformation();
        pi.online_id = account.name;
        pi.TheLobbyPeer = lp;
        Debug.Log("lobby client log in " + account.name);

        // Stores the summary by peer before the asynchronous settings load starts, so later
        // commands from this client find it.
        PlayerDBSummary pds = new PlayerDBSummary(account.name, lp);
        PeerPlayerDBMap[lp] = pds;
        pds.ExtractAccountSetting(pds.GetPlayerDBCallBack);

        // Dictionary.Add throws if the same account logs in again without a logout in between.
        AccountPlayerMap.Add(account, pi);
        LobbyCmdHandler.Singleton.LobbyPlayerCenter.Add(lp, pi);
    }

    void OnAccountLoggedInFail(string s, AccountError ae)
    {
        Debug.LogError("OnAccountLoggedInFail " + s + " " + ae);
    }

    void OnAccountLoggedOut(Account account)
    {
        Debug.LogError("account name = " + account.name + " accountplayer count " + AccountPlayerMap.Count);
        // The indexer throws if the account never went through OnAccountLoggedIn.
        PlayerInformation pi = AccountPlayerMap[account];
        // Takes the player out of the match queue before the lobby tables drop them.
        LobbyTeamMatch.OnAccountLoggedOut(pi);
        AccountPlayerMap.Remove(account);

        foreach (KeyValuePair<LobbyPeer, PlayerInformation> kv in LobbyCmdHandler.Singleton.LobbyPlayerCenter)
        {
            // Also clears an entry with a null peer key. The method returns right after the
            // removal, because the dictionary cannot be enumerated any further once it has
            // changed.
            if (kv.Value == pi || kv.Key == null)
            {
                LobbyCmdHandler.Singleton.LobbyPlayerCenter.Remove(kv.Key);
                return;
            }
        }
    }

    public void OnServerAdded(ServerInfo server)
    {
        Debug.LogError("OnServer Added ");
        PeerServerMap.Add(server.peer, server);
    }

    public void OnServerRemoved(ServerInfo server)
    {
        PeerServerMap.Remove(server.peer);
        Debug.LogError("onServer Removed " + PeerServerMap.Count);
    }

	#region networking functions
    [RPC]
    public void L(uLink.BitStream stream, LobbyMessageInfo info)
    {
        // Every lobby message starts with a ushort command id. The factory builds the matching
        // command, which then reads its own fields from the rest of the stream.
        ushort cmdId = stream.Read<ushort>();
        NetCmd nc = NetCmdManager.Singleton.CreateCmd(cmdId);
        nc.ReadNetCmd(stream);
        TheLobbyCmdHandler.HandleCmd(nc, info);
    }
	#endregion

    internal void OnServerIDCmd(ServerIDCmd serverIDCmd, LobbyMessageInfo info)
    {
        LobbyPeer lp = info.sender;
        Debug.LogError("serverIDCmd " + serverIDCmd.mServerId.Data);
        string serverId = serverIDCmd.mServerId.Data;
        // A repeat announcement from the same peer is ignored, so a pending match gets its server
        // only once. A new id, or a different peer for the same id, replaces the entry and
        // triggers LobbyTeamMatch.OnServerReady.
        if (!ServerMap.ContainsKey(serverId) || ServerMap[serverId] != lp)
        {
            ServerMap[serverId] = lp;
            LobbyTeamMatch.OnServerReady(serverId, lp);
        }
    }
}
