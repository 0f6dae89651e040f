/*
 * StartGame begins a search only while the menu shows and the waiting room has found no players.
 * It turns off auto-close until the menu is shown again.
 */
using UnityEngine;
using uLobby;

public class MatchmakeMenu : BaseClientMenu {
    public MatchmakeProcessing matchMakingWait;
    public WaitingRoom waitRoomPtr;

	void Start(){
		OnShow += () => {
			this.disableAutoCloseCommand = false;
		};
	}
	
	public void StartGame(){
		if( IsShowing && waitRoomPtr != null && !waitRoomPtr.playersFound){
            this.disableAutoCloseCommand = true;
			matchMakingWait.InitiateSearch();
			Debug.Log("Initiate");
		}
	}
}
