/*
 * Loads a level asynchronously through a coroutine started on this component; the last instance to
 * run Awake becomes the shared Singleton.
 */
using UnityEngine;
using System.Collections;

public class SceneLoader : MonoBehaviour {
    public static SceneLoader Singleton;
    
	void Awake () {
        Singleton = this;
	}
	
	void Start () {
	
	}
    
    public void LoadScene(string levelName)
    {
        StartCoroutine(LoadSceneAsyn(levelName));
    }

    IEnumerator LoadSceneAsyn(string levelName)
    {
        AsyncOperation op = Application.LoadLevelAsync(levelName);
        // The scene switches in as soon as loading completes, and the loop just waits for isDone.
        op.allowSceneActivation = true;
        while (!op.isDone)
        {
            yield return null;
        }
    }
}
