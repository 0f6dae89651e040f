/*
 * Login menu with no network step. LogIn hides the press label and the menuButton objects, waits
 * one second behind the logging-in overlay, then LoginSuccess turns every button back on, plays it
 * in and selects the battle button. OnShow plays the buttons in or out according to the shared
 * logged-in flag, and OnHide plays them out. inProgress stops a second LogIn from starting while
 * one is pending.
 */
using UnityEngine;
using System.Collections;

public class MainMenuLogin : BaseClientMenu {
	public GameObject loginPressOLabel;
    public GameObject[] menuButton;
    public UIButton toBattleButton;
	public MenuMessageOverlay overlay;
	public UIButton playerselectionButton;

	private bool loggedIn;
	private bool inProgress;

	
	void Start(){
		OnShow += () => {
			// ClientGameState.loggedIn is static, so a login made through another menu also shows
			// the buttons here.
			if (ClientGameState.loggedIn)
			{
				if (loginPressOLabel != null)
				{
					loginPressOLabel.SetActive(false);
				}
				
				foreach (GameObject obj in menuButton)
				{
					if (obj != null)
					{
						UIPlayTween play = obj.GetComponent<UIPlayTween>();
						if (play != null)
						{
							play.Play(true);
						}
					}
				}
		        if (loginPressOLabel != null)
		        {
					loginPressOLabel.SetActive(false);
				}
			}
            else
            {
                if (loginPressOLabel != null)
                {
                    loginPressOLabel.SetActive(true);
                }
                foreach (GameObject obj in menuButton)
                {
                    if (obj != null)
                    {
                        UIPlayTween play = obj.GetComponent<UIPlayTween>();
                        if (play != null)
                        {
                            play.Play(false);
                        }
                    }
                }
            }
		};
		
		OnHide += () => {
			foreach (GameObject obj in menuButton)
	        {
	            if (obj != null)
	            {
	                UIPlayTween play = obj.GetComponent<UIPlayTween>();
	                if (play != null)
	                {
	                    play.Play(false);
	                }
	            }
	        }
		};
        // Sets the UI selection once at startup, before any show or login changes it.
        if (playerselectionButton != null)
		{
 	        UICamera.selectedObject = playerselectionButton.gameObject;
		}
	}

    void Update()
    {
        // This check does not look at inProgress; LogIn itself returns early while an attempt is
        // pending.
        if (IsShowing && !loggedIn && CommandManager.Singleton.GetCommandDown("Confirm", false))
        {
            LogIn();
        }
    }

	public void LogIn(){

		if( inProgress){ return;}
		inProgress = true;
		
		StartCoroutine(TryToLogin());
	}
	
    /// <summary>
    /// Started by FirstShow for a player already logged in. It holds inProgress through the
    /// one-second wait so Confirm cannot start TryToLogin alongside it.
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
	
	private void LoginSuccess(){
		loggedIn = true;
        ClientGameState.loggedIn = true;
        Debug.Log("Login Success");
        if (loginPressOLabel != null)
        {
			loginPressOLabel.SetActive(false);
		}
		
		foreach (GameObject obj in menuButton)
        {
            if (obj != null)
            {
				obj.SetActive(true);
                UIPlayTween play = obj.GetComponent<UIPlayTween>();
                if (play != null)
                {
                    play.Play(true);
                }
            }
        }
        UICamera.selectedObject = toBattleButton.gameObject;
	}
	
	/// <summary>
	/// Deactivates and plays out every menu button, then moves the selection to the overlay's error
	/// button before showing the error. When overlay is set, its loginErrorButton must be set too.
	/// </summary>
	private void LoginFailure(){
		foreach (GameObject obj in menuButton)
        {
            if (obj != null)
            {
				obj.SetActive(false);		
                UIPlayTween play = obj.GetComponent<UIPlayTween>();
                if (play != null)
                {
                    play.Play(false);
                }
            }
        }
        if (overlay != null)
        {
            UICamera.selectedObject = overlay.loginErrorButton.gameObject;
            overlay.ShowLoginError("undefined");
        }

	}


	/// <summary>
	/// Returns the menu to its logged-out look: the press label is on and every menu button is
	/// deactivated and played out.
	/// </summary>
	public void ShowStartButton(){
        if (loginPressOLabel != null)
        {
			loginPressOLabel.SetActive(true);
		}
		foreach (GameObject obj in menuButton)
        {
            if (obj != null)
            {
				obj.gameObject.SetActive(false);
                UIPlayTween play = obj.GetComponent<UIPlayTween>();
                if (play != null)
                {
                    play.Play(false);
                }
            }
        }
	}

    private IEnumerator TryToLogin()
    {
		if (overlay != null)
		{
			overlay.ShowLoggingIn("undefined");
		}
		
        if (loginPressOLabel != null)
        {
			loginPressOLabel.SetActive(false);
		}
		// The buttons are deactivated as well as tweened out, so none can be selected during the
		// wait.
		for(int i = 0; i < menuButton.Length; ++i)
		{
			if(menuButton[i] == null)
			{
				continue;
			}
			menuButton[i].SetActive(false);
			UIPlayTween playTween = menuButton[i].GetComponent<UIPlayTween>();
			if(playTween != null)
			{
	            playTween.Play(false);
				
			}
		}
		
		// The fixed one-second delay is the whole login step. Nothing here can fail, so every
		// attempt ends in LoginSuccess.
		yield return new WaitForSeconds(1f);
		// overlay is checked for null here as above, so a menu without an overlay still logs in.
		if (overlay != null)
		{
			overlay.HideLoggingIn();
		}
		LoginSuccess();
		inProgress = false;
    }
}
