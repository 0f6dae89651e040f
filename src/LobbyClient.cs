/*
 * Handles the client side of the lobby: connecting, logging in, and acting on commands the lobby
 * sends. Awake records the singleton and registers with uLobby. Start builds the LobbyCmdFromLobby
 * dispatcher and, when Configuration enables the lobby, subscribes to AccountManager's login and
 * registration events. Commands arrive through the RPC L and are decoded and dispatched. A
 * ConnectServerCmd starts a coroutine that waits for the static ClientLoaded flag before
 * connecting to the game server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;


using uLobby;


using uLink;

public class LobbyClient : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Created in Start whether or not the lobby is used, so L always has a dispatcher once Start
    /// has run.
    /// </summary>
    public LobbyCmdFromLobby TheCmdHandler; 

    public LobbyClient()
    {

    }

    public static LobbyClient Singleton = null;

    /// <summary>
    /// Raised with a readable message and the error for every failed login except NotRegistered,
    /// which is handled by registering instead.
    /// </summary>
    public event System.Action<string, AccountError> OnLoginFailure;

    public event System.Action<string> OnLobbyDisconnected;

    private string statusMessage = string.Empty;
    /// <summary>
    /// Credentials used by Login and by registration; VerifyAccountInLobby and StartConnectServer
    /// can replace both with the account's profile id.
    /// </summary>
    public string UserName = "P1";
    public string UserPassword = "P1";

    public void Start()
    {

        Debug.LogError("debug:Lobby Client Start");
        TheCmdHandler = new LobbyCmdFromLobby(this);
        // Only the account event subscriptions depend on this check; the handler above is built
        // regardless.
        if (!Configuration.Singleton.UseLobby)
        {
            return;
        }
        AccountManager.OnAccountLoggedIn += OnAccountLoggedIn;
        AccountManager.OnAccountLoggedOut += OnAccountLoggedOut;
        AccountManager.OnAccountRegistered += OnAccountRegistered;
        AccountManager.OnLogInFailed += OnLogInFailed;
        AccountManager.OnRegisterFailed += OnRegisterFailed;

    }

    public void Awake()
    {
        Singleton = this;
        // An existing lobby peer means a connection already exists, so this instance stays
        // disabled and never registers as a uLobby listener.
        if (LobbyPeer.lobby != null)
        {
            Debug.LogError("Already Connected to Lobby");
            enabled = false;
            return;

        }
        // Otherwise the component is enabled only when the lobby is in use, and registering lets
        // uLobby deliver its connection callbacks to this object.
        enabled = Configuration.Singleton.UseLobby;
        Lobby.AddListener(this);
    }

    public void ConnectToLobby()
    {

        Debug.LogError("Debug: Start ConnectToLobby");

        if (Lobby.connectionStatus == LobbyConnectionStatus.IsConnected)
        {
            Debug.LogError("Already Connected to Lobby");
            return;
        }

        if (!Configuration.Singleton.UseLobby)
        {
            Debug.LogError("Using lobby = false");
            return;
        }
        // A missing platform account is only logged; the connection attempt still goes ahead.
        if (GameUtil.ThePS4Account == null)
        {
            Debug.LogError("waiting for PS4 connect to PSN");
        }
        string lobbyIP = Configuration.Singleton.LobbyIp;
        int lobbyPort = Configuration.Singleton.LobbyPort;
        Debug.LogError("debug:ConnectToLobby LobbyIP " + lobbyIP + " lobbyPort " + lobbyPort);
        Lobby.ConnectAsClient(lobbyIP, lobbyPort);
    }

    void uLobby_OnConnected()
    {

    }

    public LobbyAccVerifyCmd TheAccVerifyCmd { get; set; }

    public void VerifyAccountInLobby()
    {
        // Cleared first so a result from an earlier attempt is not reused; the new one is stored
        // by LobbyCmdFromLobby when the lobby answers.
        TheAccVerifyCmd = null;
        // Expects GameUtil.ThePS4Account to be set. A verified account whose issuer id is not 1
        // either sends its auth code to the lobby or logs in with its profile id as name and
        // password; other accounts log in with the current credentials, and only while connected.
        if (GameUtil.ThePS4Account.PSNVerified && GameUtil.ThePS4Account.TheIssuerId != 1)
        {
            if (Configuration.Singleton.VerifyWithPSN)
            {


                AuthenticationCmd ac = new AuthenticationCmd();
                ac.mAuthenCode.Data = GameUtil.ThePS4Account.TheAuthCode;
                ac.mIssuerId.Data = GameUtil.ThePS4Account.TheIssuerId;
                LobbyPlayerAgent.Singleton.SendLobbyRPC(ac);
            }
            else
            {
                UserName = GameUtil.ThePS4Account.TheProfileId;
                UserPassword = GameUtil.ThePS4Account.TheProfileId;
                Debug.LogError("LobbyLogin " + UserName);
                Debug.LogError("Now Use Hacked account to Log in");

                AccountManager.LogIn(UserName, UserPassword);
            }
        }
        else if (Lobby.connectionStatus == LobbyConnectionStatus.IsConnected)
        {
            Login();
        }
    }

    /// <summary>
    /// Valid only after the lobby's LobbyAccVerifyCmd has arrived; until then TheAccVerifyCmd is
    /// null.
    /// </summary>
    public bool IsAccVerifyPass()
    {
        return TheAccVerifyCmd.mPass.Data;
    }

    void uLobby_OnDisconnected()
    {
        Debug.LogError("Disconnected from lobby");
        if (OnLobbyDisconnected != null)
        {
            OnLobbyDisconnected("Disconnected from ArmaGallant lobby.");
        }
    }
    /// <summary>
    /// Set elsewhere once the client is ready; StartConnectServer waits for it and clears it, so
    /// the next server connection waits again.
    /// </summary>
    public static bool ClientLoaded = false;
    public void Update()
    {
        // Once any game-server connection exists the component turns itself off and Update stops
        // running.
        if (NetEntitySystem.Singleton.Connections.Count > 0)
        {
            enabled = false;
            return;
        }
        if (!enabled)
        {
            return;
        }

    }

    internal void OnConnectServerCmd(ConnectServerCmd cmd)
    {
        Debug.LogError("OnConnectServerCmd start ");
        MatchmakeProcessing.ServerFounded = true;
        StartCoroutine(StartConnectServer(cmd));
    }

    IEnumerator StartConnectServer(ConnectServerCmd cmd)
    {
        Debug.LogError("StartConnectServer");
        Debug.LogError("A--Host " + cmd.mServerIP.Data + " port " + cmd.mPort.Data);
        while (!ClientLoaded)
        {
            yield return null;
        }
        ClientLoaded = false;
        // Team, client and result state from any previous match is reset before the new connection
        // is made.
        TeamManager.Singleton.Reset();
        ClientManager.Singleton.Reset();
        ClientResultSheet.Reset();
        if (GameUtil.ThePS4Account.PSNVerified)
        {
            UserName = GameUtil.ThePS4Account.TheProfileId;
            UserPassword = GameUtil.ThePS4Account.TheProfileId;
        }
        ClientGameInstanceInitializer.Singleton.Connect(cmd.mServerIP.Data, cmd.mPort.Data, UserName, UserPassword, cmd.mToken.Data);
        Debug.LogError("Host " + cmd.mServerIP.Data + " port " + cmd.mPort.Data);
        Debug.LogError("StartConnectServer end");
        yield break;
    }

    [UnityEngine.RPC]
    public void L(uLink.BitStream stream)
    {
        // Wire format is a ushort command id followed by that command's own fields; the id picks
        // the NetCmd subclass that reads the rest.
        ushort id = stream.Read<ushort>(new object[0]);
        NetCmd cmd = NetCmdManager.Singleton.CreateCmd(id);
        cmd.ReadNetCmd(stream);
        TheCmdHandler.HandleCmd(cmd);
    }
    void OnAccountLoggedIn(Account account)
    {
    }
    void OnAccountLoggedOut(Account account)
    {
    }
    void OnLogInFailed(string accountName, AccountError error)
    {
        Debug.LogError("Lobby Client OnLogInFailed " + accountName);
        statusMessage = "Failed to log in to account " + accountName + " - ";
        bool registerFailed = false;
        switch (error)
        {
            // Registers with the current UserName and UserPassword, not the failed accountName;
            // OnAccountRegistered then logs in again, and the flag keeps OnLoginFailure from
            // firing for this case.
            case AccountError.NotRegistered:
                statusMessage += "Not Registered";
				AccountManager.RegisterAccount(UserName, UserPassword);
				statusMessage = "Registering new account " + UserName + "...";
				Debug.LogError(statusMessage);
				registerFailed = true;
				NotificationMessageCenter.Singleton.ShowMessage(NotificationType.Message,statusMessage);
                break;
            case AccountError.AccountDisabled:
                statusMessage += "invalid password";
                break;
            case AccountError.AccountInUse:
                statusMessage += "account already logged into";
                break;
            default:
                statusMessage += "unknown error occurred";
                break;
        }
        if (!registerFailed && OnLoginFailure != null)
        {
            OnLoginFailure(statusMessage, error);
        }
    }
    void OnAccountRegistered(Account account)
    {
        statusMessage = "New account " + account.name + " registered.";
        AccountManager.LogIn(UserName, UserPassword);
        statusMessage = "OnAccountRegistered Logging in to account name = " + UserName + " ...";
		Debug.LogError(statusMessage);
    }
    void OnRegisterFailed(string accountName, AccountError error)
    {
        statusMessage = "Failed to register account " + accountName + " - ";
        switch (error)
        {
            case AccountError.NameAlreadyRegistered:
                statusMessage += "name already registered";
                break;
            default:
                statusMessage += "unknown error occurred";
                break;
        }
		// Registration failures only show a notification; OnLoginFailure is not raised.
		NotificationMessageCenter.Singleton.ShowMessage(NotificationType.Message,statusMessage);
    }
    private void Login()
    {
        Debug.LogError("LobbyLogin " + UserName);
        Debug.LogError("Now Use Hacked account to Log in");

        AccountManager.LogIn(UserName, UserPassword);

    }

    /// <summary>
    /// Both matchmaking calls do nothing when the lobby is disabled, and LobbyClientUser drops the
    /// command when no lobby peer exists.
    /// </summary>
    internal static void StartMatchMaking()
    {
        if (!Configuration.Singleton.UseLobby)
        {
            return;
        }

        Debug.LogError("***********debug: Request for a new game");
        QueueNewGameCmd cmd = new QueueNewGameCmd();
        LobbyClientUser.Singleton.SendLobbyRPC(cmd);
    }

    public static void QuitMatchmaking()
    {
        if (!Configuration.Singleton.UseLobby)
        {
            return;
        }
        Debug.LogError("Quit matchmaking command sent");
        UnqueueNewGameCmd cmd = new UnqueueNewGameCmd();
        LobbyClientUser.Singleton.SendLobbyRPC(cmd);
    }
}
