/*
 * Title login screen. A Confirm press or LogIn starts TryToLogin, which succeeds at once when the
 * lobby is off. Otherwise it runs the PS4 availability, auth-code and Plus checks, connects to the
 * lobby with a 5-second timeout and waits for account verification. LoginSuccess sends a player
 * with no card data to the new-player screen and anyone else to the main menu. While inProgress is
 * set, both LogIn and ShowLogin do nothing.
 */
using UnityEngine;
using System.Collections;
using uLobby;
using System;

public class LoginMenu : BaseClientMenu {
	public GameObject loginPressOLabel;
    public UIButton toBattleButton;
	public UIButton starterDeckButton;
	public MenuMessageOverlay overlay;
	public BaseClientMenu mainMenu;
    public NewPlayerScreen newDeckMenu;
    public UIPlayTween mainMenuGraphics;
 

    [SerializeField]
    private UIPlayTween loginLogo;

    [SerializeField]
    private UIPlayTween gamelogo;
    [SerializeField]
    private TweenTransform gamelogoTransform;
    [SerializeField]
    private TweenPosition header;
    [SerializeField]
    private TweenPosition footer;
    [SerializeField]
    private UIPlayTween loginBG;
    [SerializeField]
    private UIPlayTween loginMenu;

    [SerializeField]
    private UIPlayTween[] HideOnDC;

	private bool loggedIn;
	private bool inProgress;

    /// <summary>
    /// Raised at the end of each LoginSuccess, after the next menu has been chosen. Because it is
    /// static, it is shared by every instance.
    /// </summary>
    public static event Action OnLoginSuccess;

	void Awake(){
        if (ClientGameState.loggedIn && loginPressOLabel != null)
        {
			loginPressOLabel.SetActive(false);
		}
	}

	/// <summary>
	/// The lobby handlers are attached only while the component is enabled, so a disabled menu
	/// ignores disconnects and login failures.
	/// </summary>
	void OnEnable(){
		LobbyClient.Singleton.OnLobbyDisconnected += DisconnectFromLobby;
		LobbyClient.Singleton.OnLoginFailure += LoginFailure;
	}
	void OnDisable(){
		LobbyClient.Singleton.OnLobbyDisconnected -= DisconnectFromLobby;
		LobbyClient.Singleton.OnLoginFailure -= LoginFailure;
	}

    /// <summary>
    /// inProgress is cleared before ShowLogin because ShowLogin returns at once while it is set.
    /// </summary>
    private IEnumerator WaitToShowLogin() {
        yield return new WaitForSeconds(0.5f);
        inProgress = false;
        ShowLogin();
        UICamera.selectedObject = null;
    }

    public void EndInprogress() {
        Debug.Log("LoginMenu: end message in progress");
        StartCoroutine(WaitToShowLogin());
    }

	void Update(){
        if (IsShowing && !loggedIn && !inProgress && CommandManager.Singleton.GetCommandDown("Confirm", false))
        {
			LogIn();
		}
        if (Input.GetKeyDown(KeyCode.Return))
        {
            UICamera.selectedObject = overlay.loginErrorButton.gameObject;
        }
	}

	public void LogIn(){
		if( inProgress){ return;}
		inProgress = true;
		
		StartCoroutine(TryToLogin());
	}

    /// <summary>
    /// Used by FirstShow when the shared flag already says logged in. It holds inProgress through
    /// the one-second wait so Confirm cannot start TryToLogin alongside it.
    /// </summary>
    private IEnumerator DelayedStart()
    {
		inProgress = true;
        if (loginPressOLabel != null)
        {
			loginPressOLabel.SetActive(false);
		}
		yield return new WaitForSeconds(1f);
		LoginSuccess();
		inProgress = false;
    }

	public void FirstShow(){
        if (ClientGameState.loggedIn)
        {
			StartCoroutine(DelayedStart());
		}
	}

    void LoginSuccess()
    {
        loggedIn = true;
        ClientGameState.loggedIn = true;
        Debug.Log("Login Success");

        if (loginPressOLabel != null)
        {
			loginPressOLabel.SetActive(false);
		}

        // An empty data list in the card command marks a new player, who goes to newDeckMenu
        // instead of the main menu.
        if (LobbyPlayerAgent.Singleton.GetCardCmd().mList.Data.Count == 0)
        {
            Hide();
            newDeckMenu.Show();
        }
        else
        {
            StartCoroutine(TimeDelayed());
        }
        if (OnLoginSuccess != null)
        {
            OnLoginSuccess();
        }

	}

	IEnumerator TimeDelayed(){
        yield return new WaitForSeconds(0.4f);
        SetSelectOnExit(toBattleButton.gameObject);
        Hide();
        mainMenu.Show();
	}
	private void LoginFailure(string msg, AccountError err){
		if(overlay != null){
			overlay.HideLoggingIn();
			overlay.ShowLoginError(msg);
		}
        Debug.LogError("LoginMenu: " + msg);
	}

	public void ShowStartButton(){
        if (loginPressOLabel != null)
        {
			loginPressOLabel.SetActive(true);
		}
	}

    private IEnumerator TryToLogin()
    {
		overlay.HideLoggingIn();
		overlay.HideLoginError();
        AudioManager.Singleton.PlaySFX(UISFX.Confirm);

		StopCoroutine("LoginError");

		// With the lobby off in Configuration, the network steps are skipped and the login
		// succeeds immediately.
		if( !Configuration.Singleton.UseLobby){
			LoginSuccess();
			inProgress = false;
			yield break;
		}
		
        if (loginPressOLabel != null)
        {
			loginPressOLabel.SetActive(false);
		}

		if(GameUtil.ThePlatForm == PlatFormTarget.PS4)
		{
			// A negative result ends the attempt, and that code, cast to uint, is shown in the
			// system error dialog.
			int errorCode = Sony.NP.ArmaGallant.CheckAvailability();
			if(errorCode < 0)
			{
				LoginFailure("", AccountError.Other);
				Sony.PS4.Dialog.Common.ShowErrorMessage((uint)errorCode);
				yield break;
			}
			if( Configuration.Singleton.VerifyWithPSN){
				Debug.LogError("Re-get Authentication Code here from PSN");
	            overlay.ShowLoggingIn("Requesting for authentication code from PlayStation Network...");
				SonyNpMain.RequestAuthCode();
			}

			// An issuer id of 256 skips the Plus check. Any other id must pass it before the lobby
			// is contacted.
			if(GameUtil.ThePS4Account.TheIssuerId == 256){
				Debug.LogError("Ignore plus check atm");
			}
			else{
				// Check plus here
				SonyNpMain.Singleton.StartPlusCheck();
				while(!SonyNpMain.Singleton.checkPlusQueryEnd){
					yield return null;
				}
				if(!SonyNpMain.Singleton.IsPlusPass()){
					LoginFailure("Not Plus Account", AccountError.Other);
					SonyNpMain.Singleton.ShowJoinPlusUI();
					yield break;
				}
				yield return null;
				Debug.LogError("Pass the plus check");
			}
		}


        overlay.ShowLoggingIn("Connecting to ArmaGallant Lobby...");
		LobbyClient.Singleton.ConnectToLobby();
		Debug.LogError("debug:Attempt to Connect to Lobby now " + Configuration.Singleton.LobbyIp);
		float lobbyTime = 0;
		// lobbyTime adds up frame times, so the timeout fires after about 5 seconds. It then drops
		// the connection and breaks, and the check below calls LoginFailure a second time.
		while( Lobby.connectionStatus != LobbyConnectionStatus.Connected){
			lobbyTime += Time.deltaTime;
			if( lobbyTime > 5f){
				LoginFailure("Timeout from connecting to Login Lobby", AccountError.Other);
				Debug.LogError("Time out to connect Lobby");
				Lobby.DisconnectImmediate();
				break;
			}
			yield return null;
		}
		if( Lobby.connectionStatus != LobbyConnectionStatus.Connected) { 
			LoginFailure("Unable to connect to the Login Lobby.", AccountError.Other);
			Debug.LogError("Fail to Connect Lobby");
			yield break;
		}

		Debug.LogError("debug: Attempt to verify lobby account");
		LobbyClient.Singleton.VerifyAccountInLobby();

		Debug.LogError("debug: Waiting for verification");
        overlay.ShowLoggingIn("Waiting for verification");
		// Waits with no time limit until a verification command has been stored.
		while(LobbyClient.Singleton.TheAccVerifyCmd == null) {
			yield return null;
		}
		if( LobbyClient.Singleton.TheAccVerifyCmd != null){
			if( LobbyClient.Singleton.IsAccVerifyPass()){
				overlay.HideLoggingIn();
				LoginSuccess();
				inProgress = false;
			} else {
                // Cleared before ShowLogin, which would otherwise return without doing anything.
                inProgress = false;
                ShowLogin();
                Debug.LogError("To be handled2: Just roll back to previous Login btm screen");
			}
		}
	}


	public void ShowLogin(){
        if (inProgress)
        {
            return;
        }
        // Hides whichever other menu is currently active before this one shows.
        if (BaseClientMenu.currentActive != null && BaseClientMenu.currentActive != this)
        {
            BaseClientMenu.currentActive.Hide();
        }

        inProgress = false;

        // Undoes LogoPressed: the game logo becomes visible, the logo transform, header and footer
        // tweens are reversed, and the login panel plays forward.
        gamelogo.GetComponent<UIPanel>().alpha = 1;
        gamelogoTransform.GetComponent<TweenTransform>().PlayReverse();
        header.PlayReverse();
        footer.PlayReverse();
        loginMenu.PlayForward();

        Show();
		if(overlay != null){
			overlay.HideLoggingIn();
		}
        if (loginPressOLabel != null)
        {
			loginPressOLabel.SetActive(true);
		}
	}

	/// <summary>
	/// Handler for a lobby disconnect. It clears both logged-in flags, hides the main menu,
	/// reverses every HideOnDC tween and shows the message in the overlay. Setting inProgress last
	/// blocks LogIn and ShowLogin until EndInprogress clears it half a second later.
	/// </summary>
	private void DisconnectFromLobby(string msg){
        loginBG.PlayForward();
		loggedIn = false;
        ClientGameState.loggedIn = false;
	        mainMenu.Hide();

        if(gameObject != null){
            UICamera.selectedObject = gameObject;
        }
        for (int i = 0; i < HideOnDC.Length; i++)
        {
            if (HideOnDC[i] != null)
            {
                HideOnDC[i].PlayReverse();
            }
        }
        UIWidget loginWidget = gamelogoTransform.GetComponent<UIWidget>();
        if (loginWidget != null)
        {
            loginWidget.alpha = 1;
    	}
		overlay.HideLoggingIn();
		overlay.ShowLoginError(msg);
		inProgress = true;
        UICamera.selectedObject = null;
	}

    /// <summary>
    /// Uses the shared flag: a player already logged in goes straight through LoginSuccess, and
    /// anyone else gets the login screen. Main-menu music starts in both cases.
    /// </summary>
    void NotLoggedIn()
    {
        UICamera.selectedObject = null;
        if (ClientGameState.loggedIn)
        {
	        if (loginPressOLabel != null)
	        {
				loginPressOLabel.SetActive(false);
			}
            LoginSuccess();
        }
        else
        {
            ShowLogin();
        }
        AudioManager.Singleton.PlayMusic(BGM.MainMenu);

    }

    /// <summary>
    /// Hides the press logo, brings in the game logo, header and footer, and reverses the login
    /// background.
    /// </summary>
    void LogoPressed()
    {
        loginLogo.PlayReverse();
        loginLogo.GetComponent<UIPanel>().alpha = 0;
        gamelogo.PlayForward();
        header.PlayForward();
        footer.PlayForward();

        loginBG.PlayReverse();
    }

    void HideLogin()
    {
        overlay.HideLoggingIn();
        overlay.HideLoginError();
    }

}
