/*
 * Runs the loading scene. The static LoadScene stores the stage name and mode and switches to the
 * loading scene, where this component's LoadLevel takes over. In game mode it loads units first;
 * it then loads the stage asynchronously, waits for the game instance to start, and keeps the
 * screen up for at least 1.5 seconds. Finally it lets the stage activate and destroys itself.
 * DirectEnableCamera both controls stage activation and turns the faded object on or off.
 */
using UnityEngine;
using System.Collections;

public class LoadingScreen : MonoBehaviour {
	private const float minTimeReq = 1.5f;

    public UILabel info;
    public GameObject obj;

	private static bool IsInGame;
	public static string StageName = string.Empty;
	private static LoadingScreen Singleton;
	public static bool DirectEnableCamera = false;

	public static void LoadScene(bool isInGame, string levelName, bool enableCamera = true){
		IsInGame = isInGame;
		Debug.LogError("debug: Load Scene " + levelName + " " + isInGame);
		StageName = levelName;

		Debug.LogError("ClientLoadingScene " + System.DateTime.Now);
        SceneLoader.Singleton.LoadScene("ClientLoadingScene");
		DirectEnableCamera = enableCamera;
    }

	void Start(){
		if( !DirectEnableCamera){
			obj.SetActive(false);
		}

        TweenAlpha fadeToAnim = null;

        if (obj != null)
        {
            fadeToAnim = obj.GetComponent<TweenAlpha>();
        }
        if (fadeToAnim != null)
        {
            fadeToAnim.PlayForward();
        }
        StartCoroutine(LoadLevel());
    }

	void Update(){
		// Lets DirectEnableCamera be set to true after Start has hidden the object. The object
		// comes back on, and LoadLevel's loop then lets the stage activate.
		if( DirectEnableCamera && !obj.activeSelf){
			obj.SetActive(true);
		}
	}

	private void SetLabel(string msg){
		if( info != null){
			info.text = msg;
		}
	}

    private IEnumerator LoadLevel()
    {
		float time = 0f;

		AsyncOperation op = null;
		AsyncOperation inst = null;
        TweenAlpha img = null;

        if (obj != null)
        {
            img = obj.GetComponent<TweenAlpha>();
        }
        if (img != null)
        {
	        img.ResetToBeginning();
            img.enabled = true;
            img.PlayForward();
        }

		if( IsInGame){
			ClientGameInstanceLoader.InstanceStarted = false;
        	SetLabel("Loading Units");

			Debug.LogError("Loading Units now");
			FormationDataMB.Singleton.StartLoadingUnitAndRagdoll();

	        while( !FormationDataMB.Singleton.UnitLoadingEnd){
	        	SetLabel(FormationDataMB.Singleton.UnitLoadMsg);
				yield return null;
	        }			
		}

        SetLabel("Loading Stage");
		op = Application.LoadLevelAsync(StageName);
		// With activation off, Unity holds progress at 0.9 and isDone stays false, so the loop
		// below ends only after DirectEnableCamera becomes true. The flag is read again every
		// frame.
		op.allowSceneActivation = DirectEnableCamera;

        while (!op.isDone)
        {
			op.allowSceneActivation = DirectEnableCamera;
            time += Time.deltaTime;
			if( IsInGame){
	            // Example: progress 0.45 shows "Loading Stage 45% ". While activation is held the
	            // label stops at 90%.
	            float result = op.progress * 100f;
	            if (result > 100f)
	            {
	                result = 100f;
	            }
	            SetLabel("Loading Stage " + (int)result + "% ");
			}
			yield return null;
        }
		if( IsInGame){
	        while( !ClientGameInstanceLoader.InstanceStarted){
	        	SetLabel("Game Starting " );
	            yield return null;
	        }		
		}

		SetLabel("Loading Done");
		// Enforces the minimum display time. A stage that loaded in 0.6 s waits another 0.9 s,
		// then plays the fade tween in reverse and waits for its finish callback before
		// activating. Loads taking 1.5 s or longer skip all of this.
		if (time < minTimeReq)
        {
            yield return new WaitForSeconds(minTimeReq - time);
			bool finished = img == null;
			if (img != null) img.AddOnFinished(new EventDelegate.Callback( () =>{
				finished = true;
			}));
            if (img != null)
            {
	            img.PlayReverse();
            }
			while( !finished){
				yield return null;
			}
			op.allowSceneActivation = true;
			if( inst != null){
				inst.allowSceneActivation = true;
			}
        }

		SetLabel("Loading Ended: " + time);
		if( !op.allowSceneActivation){
			op.allowSceneActivation = true;
		} 
		Destroy(this.gameObject);
    }
}
