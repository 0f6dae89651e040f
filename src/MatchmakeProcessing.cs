/*
 * Runs the matchmaking wait screen. InitiateSearch starts the SearchingForGame coroutine, which
 * asks LobbyClient to start matchmaking and then updates a minutes-and-seconds counter every frame
 * until a match is reported or the lobby is switched off in Configuration. SetGameFound stores the
 * match command and switches the display to the found state. The coroutine then waits two seconds,
 * plays the tweens, hides this menu and shows the waiting room. Hiding the menu or a lobby
 * disconnect calls CancelSearch, and OnQuitQueueStatusCmd stops the coroutine and resets state
 * when the server confirms the quit.
 */
using UnityEngine;

public class MatchmakeProcessing : BaseClientMenu {

    public static string MapName;
    public static MatchTypeEnum MatchType;

    public static bool ServerFounded = false;




    #region store links in editors
    [SerializeField]
    private UILabel statusLabel;
    [SerializeField]
    private GameObject waitingTimeGroup;
    [SerializeField]
    private UILabel waitingTimeLabel;

    [SerializeField]
    private GameObject gamefoundDisplay;
    [SerializeField]
    private MatchmakeMenu matchmakingMenu;
    [SerializeField]
    private WaitingRoom waitingRoomPtr;

    [SerializeField]
    private UIPlayTween waitingRoomGFX;
    [SerializeField]
    private UIPlayTween headerAndFooter;
    [SerializeField]
    private UIPlayTween instructions;
    #endregion


    private bool started = false;

    private bool _gameFound;
    /// <summary>
    /// Reads true whenever a match command is stored, whatever the backing flag holds, so clearing
    /// it only takes effect once TheMatchCmd is null, as SearchingForGame arranges before it sets
    /// false.
    /// </summary>
    private bool gamefound {
        get { if (TheMatchCmd != null)
                return true; return _gameFound; }
        set { _gameFound = value; }
    }

    private float elapsedTime = 0f;


    private MatchFindCmd TheMatchCmd;

    private static MatchmakeProcessing _inst = null;
    public static MatchmakeProcessing Singleton { 
        get {
            return _inst;
        }}
    #region monobehaviour
    /// <summary>
    /// Initialization
    /// </summary>
    void Awake()
    {
        _inst = this;
    }
    void Start()
    {
        // Hiding always asks to cancel, so a hide during a search leaves the queue, while a hide
        // after a match is ignored by CancelSearch.
        OnHide += () => {
            CancelSearch();
            if (gamefoundDisplay != null)
                gamefoundDisplay.SetActive(false);
        };

        LobbyClient.Singleton.OnLobbyDisconnected += OnDisconnectCallback;
    }

    void OnDestroy()
    {
        // Unsubscribes from the lobby singleton, pairing the subscription made in Start.
        LobbyClient.Singleton.OnLobbyDisconnected -= OnDisconnectCallback;
    }

    void Update()
    {
        base.Update();
    }

    void OnDisconnectCallback(string msg)
    {
        Debug.LogError("Matchmake queue: " + msg);
        Hide();
    }
    #endregion

    //server forms message and broadcast to lobby clients
    public void SetGameFound(MatchFindCmd cc)
    {
        TheMatchCmd = cc;
        
        gamefound = true;
        statusLabel.text = "Game found!";

        disableAutoCloseCommand = true;

        if (instructions != null)
            instructions.PlayReverse();

        waitingTimeGroup.SetActive(false);
        if (gamefoundDisplay != null)
            gamefoundDisplay.SetActive(true);
        elapsedTime = 0f;

        AudioManager.Singleton.PlayMusic(BGM.GameFound,0);
        
        Debug.LogError("debug: Server found!");
    }

    public void InitiateSearch()
    {
        // Stops a second coroutine from starting while one is still running; the flag is cleared
        // at the end of the coroutine or on a confirmed quit.
        if (started)
            return;

        // No new search starts while the waiting room still reports players found.
        if (!waitingRoomPtr.playersFound)
            StartCoroutine("SearchingForGame");
    }

    public void CancelSearch()
    {
        Debug.Log("[Matchmake Cancel Request]: GameFound:" + gamefound + string.Empty);
        // Once a match is found the request is ignored, so leaving the menu does not pull the
        // player out of a found game.
        if (gamefound)
            return;
        Debug.LogError("Canceled: Searching for game");
        LobbyClient.QuitMatchmaking();
    }

    internal void OnQuitQueueStatusCmd(QuitQueueStatusCmd cmd)
    {
        if (cmd.mQuited.Data)
        {
            // Stopping by name works here because the coroutine was started by the same string
            // name.
            StopCoroutine("SearchingForGame");
            started = false;

            waitingRoomPtr.Hide();
            waitingRoomPtr.playersFound = false;
        }
        else
            Debug.LogError("quite queue failed");
    }

    void FormatedElapsedTime()
    {
        elapsedTime += Time.deltaTime;

        string formatedTime = string.Empty;
        // Example: elapsedTime 125.7 truncates to 125, giving "2 mins: 5 s".
        int intElapsedTime = (int)elapsedTime;
        formatedTime += (intElapsedTime / 60).ToString() + " mins: ";
        formatedTime += (intElapsedTime % 60).ToString() + " s";

        waitingTimeLabel.text = formatedTime;
    }

    System.Collections.IEnumerator SearchingForGame()
    {
        started = true;

        elapsedTime = 0f;
        waitingTimeGroup.SetActive(true);
        if (gamefoundDisplay != null)
            gamefoundDisplay.SetActive(false);
        // The command is cleared before the flag, because the getter reports true while a command
        // is stored.
        TheMatchCmd = null;
        gamefound = false;

        Debug.Log("Searching for game");

        LobbyClient.StartMatchMaking();
        // The loop also ends when the lobby is disabled, and the rest then runs as if a game had
        // been found.
        while (!gamefound && Configuration.Singleton.UseLobby)
        {
            FormatedElapsedTime();
            yield return new WaitForEndOfFrame();
        }
        disableAutoCloseCommand = true;
        // The found state stays on screen for two seconds before the menus switch.
        yield return new WaitForSeconds(2.0f);

        headerAndFooter.PlayReverse();
        waitingRoomGFX.PlayForward();

        Hide();

        waitingRoomPtr.Show();
        waitingRoomPtr.playersFound = true;

        started = false;
        gamefound = false;
    }
}
