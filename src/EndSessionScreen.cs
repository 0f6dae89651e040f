/*
 * Runs the client's end-of-match screen. ShowEndGame picks the banner, announcement and music for
 * the outcome, hides the in-game HUD, plays this screen's tween and starts a ten-second timer.
 * Either the timer or a Confirm press leads to Continue, which exits the game instance, through
 * the fader's callback when a fader exists. readyToContinue stays false until ShowEndGame runs, so
 * Confirm presses before that do nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EndSessionScreen : MonoBehaviour {
	
    /// <summary>
    /// Written only by ShowEndGame, which sets it false before passing it to the HUD.
    /// </summary>
    public bool showHUD = true;
	public GameObject winSprite;
	public GameObject loseSprite;
	public GameObject disconnectedSprite;
    public GameObject winDefaultSprite;
	public UISprite countdownSprite;
    bool readyToContinue = false;
		
    static EndSessionScreen _instance;
    public static EndSessionScreen Singleton {
        get { return _instance; }
    }
    void Awake() {
        _instance = this;

        //disable from server side if we got to that point
        if (GameUtil.IsServer()) {
            // Disabling the component stops Update on a server, but the public methods can still
            // be called directly.
            this.enabled = false;
        }
    }
		
	public void ShowEndGame(EndSessionState state){
		// NULL is rejected before any UI or audio change happens.
		if(state == EndSessionState.NULL){
			Debug.LogError("EndGameSession.cs: invalid end state provided");
			return;
		}
		
		if(state == EndSessionState.WIN){
			if(winSprite != null) winSprite.SetActive(true);
			AudioManager.Singleton.PlaySFX(IngameOnlySFX.Announcement_Victory);
			AudioManager.Singleton.PlayMusic(BGM.Tune_Victory, 0.0f);
		}
		else if(state == EndSessionState.LOSE){
			if(loseSprite != null) loseSprite.SetActive(true);
			AudioManager.Singleton.PlaySFX(IngameOnlySFX.Announcement_Defeat);
			AudioManager.Singleton.PlayMusic(BGM.Tune_Defeat, 0.0f);
		}
        else if (state == EndSessionState.DISCONNECTED) {
            if (disconnectedSprite != null) disconnectedSprite.SetActive(true);
            AudioManager.Singleton.PlaySFX(IngameOnlySFX.Announcement_Disconnected);
            // A disconnect stops the music at once instead of starting a result tune.
            AudioManager.Singleton.StopMusicInstant();

            GameUtil.RemoveInGameControl(); //make sure we are unlocked
        }
        else if (state == EndSessionState.WIN_BY_DEFAULT) {
            if (winDefaultSprite != null) winDefaultSprite.SetActive(true);
            AudioManager.Singleton.PlaySFX(IngameOnlySFX.Announcement_Victory);
            AudioManager.Singleton.PlayMusic(BGM.Tune_Victory, 0.0f);
        }
        // This point is reached for every non-NULL state, including states without a branch above.
        showHUD = false;
        ClientGameInstanceInitializer.Singleton.SetHUDVisibility(showHUD);
		UIPlayTween playAnim = this.GetComponent<UIPlayTween>();
		if(playAnim != null) playAnim.Play(forward:true);
        AllowToContinue();
		// Started by name so that Update can stop it with the same string.
		StartCoroutine("GoToResultScreen");
	}
	
    public void AllowToContinue() {
        readyToContinue = true;
    }
	
	// Use this for initialization
	void Start () {
	}
	
    void Continue() {
        if (readyToContinue) {
            if (NGUIFader.Singleton != null) {
                // ExitInstance is handed to the fader as its callback rather than called here.
                NGUIFader.Singleton.FadeOutOfScene(() => {
                    ClientGameInstanceInitializer.Singleton.ExitInstance();
                });
            } else {
                ClientGameInstanceInitializer.Singleton.ExitInstance();
            }
        }
    }

    IEnumerator GoToResultScreen(){
        yield return new WaitForSeconds(10);
        Continue();
    } 
	
	// Update is called once per frame
	void Update () {
        if (CommandManager.Singleton.GetCommandDown("Confirm")) {
            // Stopping the pending timer keeps it from calling Continue a second time ten seconds
            // later.
            StopCoroutine("GoToResultScreen");
            Continue();
        }
	}

}
