/*
 * Entry point of the main-menu scene. Awake ties music to the main and result menus, and Start
 * picks the first menu inside the callback passed to the NGUI fader. A pending result sheet shows
 * the result menu. Otherwise logged-in players and PS4 players get the login menu, and other
 * platforms get the test account menu. Without a fader the test account menu is shown directly.
 */
using UnityEngine;

public class MainMenuEntryPoint : MonoBehaviour {
	#region configure Menu in Editor
    [SerializeField]
    private BaseClientMenu testPlayerAccount;
    [SerializeField]
    private LoginMenu loginMenu;
    [SerializeField]
    private BaseClientMenu mainMenu;
	[SerializeField]
	private BaseClientMenu postGameResult;
    [SerializeField]
    private GameObject testButton;
	
	[SerializeField]
	private GameObject testLogo;
	
	[SerializeField]
	private GameObject menuGraphics;
	[SerializeField]
	private GameObject mainStartButton;
	#endregion

	void Awake(){
		UICamera.selectedObject = null;
		// These handlers are added in Awake so they are in place before Start shows any menu.
		mainMenu.OnShow += () => {
			AudioManager.Singleton.PlayMusic(BGM.MainMenu);
        };

		postGameResult.OnShow += () => {
			AudioManager.Singleton.PlayMusic(BGM.ResultScreen);
		};
	}

	void Start () {
        UIWidget logo = testLogo.GetComponent<UIWidget>();
		if( NGUIFader.Singleton != null){
			NGUIFader.Singleton.FadeIntoScene(new Fader.FadeCallbackEvent(() =>{
	            if (ClientResultSheet.ShowResultInMenu)
	            {
					logo.alpha = 0;
	            	postGameResult.Show();
	                loginMenu.Hide();
	                mainMenu.Hide();
	                testPlayerAccount.Hide();
	            }
	            else
	            {
					logo.alpha = 1;
					postGameResult.Hide();
	                if (testLogo != null)
	                {
	                    UIPlayTween play = testLogo.GetComponent<UIPlayTween>();
	                    if (play != null)
	                    {
	                        play.Play(true);
	                    }
	                }

		            if (ClientGameState.loggedIn)
		            {
		                loginMenu.Show();
		            }
		            else if (!ClientGameState.loggedIn && GameUtil.ThePlatForm != PlatFormTarget.PS4)
		            {
		                testPlayerAccount.Show();
		                UICamera.selectedObject = testButton;
		                mainMenu.Hide();
		            }
		            else
		            {
		                testPlayerAccount.Hide();
						loginMenu.Show();
		            }
				}
			}));
        }
        else
        {
            testPlayerAccount.Show();
            loginMenu.Hide();
			postGameResult.Hide();
            mainMenu.Hide();
        }
	}

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.K))
        {

        }
    }
}
