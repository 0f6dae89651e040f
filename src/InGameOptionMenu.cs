/*
 * Options menu for in-game testing: Update opens and closes it with the Options button or Escape,
 * and the handlers added in Start take in-game control away while it shows and give it back when
 * it hides. ExitToMenu disconnects the running game instance.
 */
using UnityEngine;

public class InGameOptionMenu : BaseClientMenu {

	#region Reference

	private static InGameOptionMenu _instance = null;
	public static InGameOptionMenu Singleton{
		get{
			return _instance;
		}
	}

    #endregion
	public static bool IsForcedDisconnect = false;
    public UIButton showButton;
	[SerializeField]
	private BaseClientMenu confirmation;

	void Awake(){
		_instance = this;
	}

    /// <summary>
    /// Cleared when a press opens the menu and set again on the button's release, so one held press
    /// cannot reopen the menu right after it closes.
    /// </summary>
    bool keyReleased = true;

	void Start(){
		OnShow += () => {
			GameUtil.RemoveInGameControl();
		};
		OnHide += () => {
			GameUtil.ReturnInGameControl();
		};
		transform.localPosition = Vector3.zero;
		Hide ();
	}

	void Update(){
        if (TeamManager.Singleton.GameStopped)
        {
			Hide();
		}

		if( GameUtil.TheApplication == ApplicationEnum.TESTING_INGAME && !TeamManager.Singleton.GameStopped){
			if( IsShowing){
				base.Update();
				if(Input.GetButtonDown("Options") || Input.GetKeyDown(KeyCode.Escape)){
					Hide();
					if(confirmation != null){
						confirmation.Hide();
					}
				}
			}
			else if( keyReleased){
				if(Input.GetButtonDown("Options") || Input.GetKeyDown(KeyCode.Escape)){
                    keyReleased = false;
					Show();
					if(confirmation != null){
						confirmation.Hide();
					}
				}
			}

			if(Input.GetButtonUp("Options") || Input.GetKeyUp(KeyCode.Escape)){
				keyReleased = true;
			}
		}
	}

	public void ExitToMenu(){
		// Returns early while GameUtil reports in-game control available. OnShow removes that
		// control, so an exit normally runs with the menu open.
		if( GameUtil.IsInGameControlAvailable){
			return;
		}
		ClientGameInstanceInitializer gameInstance = GameObject.FindObjectOfType<ClientGameInstanceInitializer>();
		if( gameInstance != null){
			IsForcedDisconnect = true;
			gameInstance.Disconnect();
		}
	}

}
