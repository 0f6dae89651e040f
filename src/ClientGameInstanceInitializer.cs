/*
 * Runs the client's connection to the game server through uLink, along with the HUD and scene
 * changes around it. Awake registers the singleton, prefetches the socket policy when web security
 * is on, sets the frame rate and destroys the object on a server build. ConnectToServer starts a
 * connection only from the not-connected or disconnected state; uLink then calls the uLink_On*
 * message methods, which track connectionState and initialConnection. A disconnect after a real
 * connection either leaves the instance, when forced, or shows the end screen.
 */
using UnityEngine;

public class ClientGameInstanceInitializer : uLink.MonoBehaviour
{
    private const float QUICK_WIDTH = 220;
    private const float ADVANCED_WIDTH = 620;
    private const float BUSY_WIDTH = 220;

    private enum conState
    {
        notConnected = -1,
        connecting,
        connected,
        disconnected
    }

    /// <summary>
    /// Holds a conState value as an int: -1 not connected, 0 connecting, 1 connected, 2
    /// disconnected.
    /// </summary>
    private int connectionState = -1;

    public bool dontDestroyOnLoad = false;
    private string playerName;
    private string playerPwd;
    public bool inputName = true;

    public bool lockCursor = true;
    public bool hideCursor = true;
    public bool hasAdvancedMode = true;

    public static bool CanLogin = false;

    public string gameType = "MyUniqueGameType";

    public string quickText = "Play on Localhost";
    public int quickPort = 7100;
    
    public int targetFrameRate = 60;
    public static bool ShowSimpleUI;

    public GUISkin guiSkin;
    /// Depth used to draw the GUI
    public int guiDepth;

      
    public bool showGameLevel = false;
    public Texture2D iconFavorite;
    public Texture2D iconNonfavorite;

    
    /// <summary>
    /// Set once uLink reports a connection; a disconnect before that only notifies NetEntitySystem
    /// and logs.
    /// </summary>
    private bool initialConnection = false;
    public GameObject[] nguiHUD;

    public static GameObject connectionEntities;

    private static ClientGameInstanceInitializer _instance = null;
    public static ClientGameInstanceInitializer Singleton
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
        // preload DNS and policy on the ports we need for the login dialog:
        if (Application.webSecurityEnabled)
        {
            // Port 843 is the socket policy port the web player checks before opening sockets; the
            // server address is resolved first and passed as a string.
            Security.PrefetchSocketPolicy(uLink.NetworkUtility.ResolveAddress(Configuration.Singleton.ServerIp).ToString(), 843);
            Security.PrefetchSocketPolicy(uLink.MasterServer.ipAddress, 843);
        }

        Application.targetFrameRate = targetFrameRate;
        if (dontDestroyOnLoad)
        {
            DontDestroyOnLoad(this);
        }

        // On a server build the object removes itself; otherwise the application is marked as a
        // client.
        if (GameUtil.IsServer())
        {
            enabled = false;
            DestroyObject(this.gameObject);
        }
        else
        {
            GameUtil.TheApplication = ApplicationEnum.CLIENT;
        }
    }

    void Start()
    {
        playerName = ClientGameState.playerID;
        playerPwd = ClientGameState.password;

        if(NGUIFader.Singleton != null)
            NGUIFader.Singleton.DisableCamera();
    }

   

    public void ConnectToServer()
    {
        // Connects from notConnected or after the last match's disconnect, so repeated calls while
        // connecting or connected do nothing.
        if (connectionState == (int)conState.notConnected || connectionState == (int)conState.disconnected)
        {
            connectionState = (int)conState.connecting;
            Connect(Configuration.Singleton.ServerIp, quickPort);
        }
    }
    private void Connect(string host, int port)
    {
        Debug.LogError("debug: Client Connect " + host + " " + port);
        // With inputName, the credentials travel as connection data {name, password}; without it,
        // uLink connects with no login data.
        if (inputName)
        {
            if (GameUtil.ThePS4Account != null)
            {
                playerName = GameUtil.ThePS4Account.TheProfileId;
            }

            if (playerName == null || playerName.Length == 0)
            {
                playerName = "nameless creature";
            }

            // The name that is finally sent comes from LobbyClient when it exists, otherwise from
            // ClientGameState.playerID, and the password is set equal to it.
            if (LobbyClient.Singleton != null)
            {
                playerName = LobbyClient.Singleton.UserName;
            }
            else
            {
                playerName = ClientGameState.playerID;
            }
            
            playerPwd = playerName;
            Debug.LogError("debug: Client playerName " + playerName + " playerPwd " + playerPwd);
            try
            {
                uLink.NetworkConnectionError err = uLink.Network.Connect(host, port, string.Empty, new object[] { playerName, playerPwd });
                // A return other than NoError means the attempt failed at once. State goes back to
                // notConnected, so ConnectToServer can try again, and the failure screen runs.
                if (err != uLink.NetworkConnectionError.NoError)
                {
                    connectionState = (int)conState.notConnected;
                    uLink_OnFailedToConnect(err);
                }
            }
            catch(System.Exception e)
            {
                Debug.LogError("uLinkConnectError: " + e.Message);
                connectionState = (int)conState.notConnected;
                ClientGameConnectionScreen.Singleton.ConnectionFailedFade();
                OnConnectionFail();
            }
        }
        else
        {
            Debug.LogError("uLink.Network.Connect(host, port);");
            uLink.Network.Connect(host, port);
        }
    }

    private void Connect(uLink.HostData host)
    {
        if (inputName)
        {
            uLink.Network.Connect(host, string.Empty, new object[] { playerName, playerPwd });
        }
        else
        {
            uLink.Network.Connect(host);
        }
    }

    /// <summary>
    /// Token-carrying connect: the login data holds the name, the password and the token. Failure
    /// is routed through SendMessage to uLink_OnFailedToConnect on this GameObject, and
    /// connectionState is not touched.
    /// </summary>
    public void Connect(string host, int port, string playerName, string password, int theToken)
    {
        Debug.LogError("Connect : " + host + " " + port + " playerName " + playerName);
        Debug.LogError("Connection token = " + theToken);
        uLink.NetworkConnectionError err = uLink.Network.Connect(host, port, string.Empty, new object[] { playerName, password, theToken });
        if (err != uLink.NetworkConnectionError.NoError)
        {
            SendMessage("uLink_OnFailedToConnect", err);
            Debug.LogError("uLink_OnFailedToConnect " + err);
        }
        else
        {
            Debug.LogError("Connect to Server succeeded!!!!");
        }
    }

    public void Disconnect()
    {
        uLink.Network.Disconnect(50);
    }

    public void EnterInstance()
    {
        // The connection screen fades out at once. The HUD shows and the input lock resets only
        // when the fader finishes, and both stay as they are if no fader exists.
        ClientGameConnectionScreen.Singleton.ConnectionSuccessFade();

        NGUIFader fader = NGUIFader.Singleton;
        if (fader != null)
        {
            fader.FadeIntoScene(() =>
            {
                SetHUDVisibility(true);
                GameUtil.ResetInGameControlLock();
            });
        }

    }

    public void ExitInstance()
    {
        // Looks the object up by its exact name; a missing root is skipped.
        GameObject uiRoot = GameObject.Find("UI Root(Labels)");
        if (uiRoot)
            Destroy(uiRoot);

        AudioManager.Singleton.StopMusicInstant();
        LoadingScreen.LoadScene(false, "Client", true);
    }

    void uLink_OnRedirectingToServer()
    {

    }

    /// <summary>
    /// Called by uLink on connecting; it marks the state connected, so ConnectToServer ignores
    /// further calls until a disconnect.
    /// </summary>
    void uLink_OnConnectedToServer()
    {
        Debug.LogError("debug: Connected to Server!");
        connectionState = (int)conState.connected;
        initialConnection = true;
    }

    void uLink_OnDisconnectedFromServer(uLink.NetworkDisconnection mode)
    {
        // Set first, so ConnectToServer can reconnect whichever branch follows.
        connectionState = (int)conState.disconnected;

        Debug.LogError("DC type: " + mode);
        GameUtil.Log1Red("uLink_OnDisconnectedFromServer HANDLING ME");

        NetEntitySystem.Singleton.OnDisconnectWithServer();

        if (!initialConnection)
        {
            Debug.Log("Initial Connection does not exist");
            return;
        }
        else
        {
            // A forced disconnect (this one only) leaves the instance, through the fader when it exists.
            if (InGameOptionMenu.IsForcedDisconnect)
            {
                InGameOptionMenu.IsForcedDisconnect = false;
                if (NGUIFader.Singleton != null)
                {
                    NGUIFader.Singleton.FadeOutOfScene(() =>
                    {
                        ExitInstance();
                    });
                }
                else
                {
                    ExitInstance();
                }
            }
            else
            {
                // An unexpected disconnect shows the end screen as a disconnect; the server's shutdown
                // at the match's end does not, as the result is shown.
                if (GameUtil.TheGameStatus != GameStatus.Shutdown)
                {
                    Debug.LogError("dc");
                    CardUnitGallery.Singleton.gameObject.SetActive(true); //Need to reset Unit Gallery
                    EndSessionScreen.Singleton.ShowEndGame(EndSessionState.DISCONNECTED);
                }
            }
        }        
    }

    /// <summary>
    /// A second connected handler, taking the server endpoint: it tells NetEntitySystem, resets the
    /// in-game control lock and leaves connectionState unchanged.
    /// </summary>
    void uLink_OnConnectedToServer(System.Net.IPEndPoint server)
    {
        NetEntitySystem.Singleton.OnConnectWithServer();
        GameUtil.ResetInGameControlLock();
        initialConnection = true;
    }

    void uLink_OnFailedToConnect(uLink.NetworkConnectionError error)
    {
        Debug.LogError(error);
        ClientGameConnectionScreen.Singleton.ConnectionFailedFade();
        OnConnectionFail();
    }

    /// <summary>
    /// Shared failure step for the error-code, exception and uLink failure paths.
    /// </summary>
    private void OnConnectionFail()
    {
        NetEntitySystem.Singleton.OnConnectionFail();
    }


    /// <summary>
    /// Sets alpha to 1 when visible and 0 when hidden. A UIPanel on an entry takes priority and the
    /// entry's widget is then left alone; otherwise a UIWidget's color alpha is set. A null array
    /// or null entries are skipped.
    /// </summary>
    public void SetHUDVisibility(bool visible)
    {
        if (nguiHUD == null)
        {
            return;
        }

        UIPanel thePanel = null;
        UIWidget theWidget = null;
        for (int i = 0; i < nguiHUD.Length; i++)
        {
            if (nguiHUD[i] == null)
            {
                continue;
            }

            if (visible)
            {
                thePanel = nguiHUD[i].GetComponent<UIPanel>();
                if (thePanel != null)
                {
                    thePanel.alpha = 1;
                    continue;
                }

                theWidget = nguiHUD[i].GetComponent<UIWidget>();
                if (theWidget != null)
                {
                    Color c = theWidget.color;
                    c.a = 1;
                    theWidget.color = c;
                }
            }
            else
            {
                thePanel = nguiHUD[i].GetComponent<UIPanel>();
                if (thePanel != null)
                {
                    thePanel.alpha = 0;
                    continue;
                }

                theWidget = nguiHUD[i].GetComponent<UIWidget>();
                if (theWidget != null)
                {

                    Color c = theWidget.color;
                    c.a = 0;
                    theWidget.color = c;
                }
            }
        }
    }

}
