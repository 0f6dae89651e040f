/*
 * On start, loads the scene named Client asynchronously, logging the progress percentage each
 * frame, then waits 20 seconds before the coroutine ends.
 */
using UnityEngine;
using System.Collections;

public class TriggerLoadScene : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	
		StartCoroutine(DisplayLoadingScreen("Client"));
	
	
	}

	IEnumerator DisplayLoadingScreen(string level)
	{
		Debug.LogError("Start calling DisplayLoadingScreen");
		Debug.LogError("wait for 20s");

		Debug.LogError("load progress Start");
		AsyncOperation async = Application.LoadLevelAsync (level);
		while (!async.isDone) {
			// progress runs from 0 to 1, so 0.5 is logged as 50.
			float loadProgress = async.progress * 100;
			Debug.LogError("load progress " + loadProgress);
			yield return null;
		}

		yield return new WaitForSeconds(20);

	}
}
