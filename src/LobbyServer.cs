/*
 * Connects this game server to a lobby, registers it there, reports a server id from the command
 * line, and receives lobby commands. Awake sets up the command handler, the GUI status hook and
 * the lobby listener. uLobby_OnConnected registers once connected. The RPC L decodes each incoming
 * command and hands it to TheCmdHandler.
 */
using UnityEngine;
using uLink;
using uLobby;


public class LobbyServer : UnityEngine.MonoBehaviour {

    public LobbyCmdFromLobby TheCmdHandler;
    int numPlayers = 8;
    int maxPlayers = 16;


    public static GameSessionCmd TheGameSession;

    // Use this for initialization
    public void Start () {
	
	}

    // Awake is called when Script Object is initialized
    public void Awake()
    {
        TheCmdHandler = new LobbyCmdFromLobby(this);        
        // The component stays disabled when no lobby is configured, but the listener and GUI hook
        // are still added.
        enabled = Configuration.Singleton.UseLobby;
        uLobby.Lobby.AddListener(this);

        GameUtil.OnGUIEvent += UpdateGUI;

        // The connection is tried only when both NodeJS and lobby use are configured.
        if (Configuration.Singleton.UseNodeJS && Configuration.Singleton.UseLobby)
        {
            uLobby.Lobby.ConnectAsServer(Configuration.Singleton.LobbyIp, Configuration.Singleton.LobbyPort);
        }
    }

    public void OnDestroy()
    {
        // Detaches from the static GUI event and the lobby so neither calls into this destroyed
        // object.
        GameUtil.OnGUIEvent -= UpdateGUI;
        uLobby.Lobby.RemoveListener(this);
    }

    public void UpdateGUI()
    {
        GUILayout.BeginArea(new Rect(10f, 600, 300, 100));

        if (uLobby.Lobby.connectionStatus == LobbyConnectionStatus.Connecting)
        {
            GUILayout.Label("Connecting to lobby on " + Configuration.Singleton.LobbyIp + ":" + Configuration.Singleton.LobbyPort + "...");
        }

        if (uLobby.Lobby.isConnected)
        {
            GUILayout.Label("Server connected to lobby:" + Configuration.Singleton.LobbyIp + ":" + Configuration.Singleton.LobbyPort + "...");
        }
        GUILayout.EndArea();
    }

    void uLobby_OnConnected()
    {

        Debug.Log("Connected to lobby");
        Debug.Log("LobbyServer uLink.Network.listenPort = " + uLink.Network.listenPort);
        // tell the lobby about this server..
        Debug.LogError("Attempt to register Server to Lobby ");
        Debug.LogError("ServerIP " + uLobby.LobbyPeer.lobby.endpoint.Address.ToString());
        Debug.LogError("Server Port  " + uLink.Network.listenPort);
        // Listed under the lobby endpoint's address and this process's listen port, with
        // numPlayers and maxPlayers, 8 and 16, as extra data.
        uLobby.ServerRegistry.AddServer(uLobby.LobbyPeer.lobby.endpoint.Address.ToString(),
                                        uLink.Network.listenPort,
                                        new object[] { numPlayers, maxPlayers });

        string[] arguments = System.Environment.GetCommandLineArgs();

        Debug.LogError("Debug: GetCommandLineArgs: " + string.Join(", ", arguments));
        if (arguments.Length > 1)
        {
            Debug.LogError("arguments.Length " + arguments.Length);
            // The first argument is the program itself, so with any extra argument the last one is
            // the id; for "server -batchmode 42" it is "42".
            string serverID = arguments[arguments.Length - 1];
            Debug.LogError("ServerID:  " + serverID);
            ServerIDCmd idCmd = new ServerIDCmd();
            idCmd.mServerId.Data = serverID;
            idCmd.SendLobbyRPC(uLobby.LobbyPeer.lobby);
        }
    }

    public void OnGameSessionCmd(GameSessionCmd cmd)
    {
        TheGameSession = cmd;
    }

    [UnityEngine.RPC]
    public void L(uLink.BitStream stream)
    {
        // The id is read first because it chooses the command type that then reads the rest of the
        // stream.
        ushort cmdId = stream.Read<ushort>();
        NetCmd serverCmd = NetCmdManager.Singleton.CreateCmd(cmdId);
        serverCmd.ReadNetCmd(stream);
        TheCmdHandler.HandleCmd(serverCmd);
    }
}
