/*
 * Fades between scenes by playing an NGUI TweenAlpha forward or in reverse. A delegate added to
 * the tween's onFinished clears the fading flag. The waiting coroutine checks that flag once per
 * frame, then runs the caller's callback and removes every onFinished handler. Each new instance
 * replaces Singleton, and on a server the object is deactivated.
 */
using UnityEngine;
using System.Collections;

public class NGUIFader : MonoBehaviour {
	
	private static NGUIFader _instance = null;
	public static NGUIFader Singleton
	{
		get
		{
			return _instance;
		}
	}
	
	public TweenAlpha backing;
	
	private bool fading;
	private WaitForEndOfFrame eof = new WaitForEndOfFrame();

	private EventDelegate stopDelegate;

	void Awake(){
		_instance = this;
		stopDelegate = new EventDelegate (StopFading);
		if(GameUtil.IsServer())
			gameObject.SetActive(false);
	}
	
	void Start(){

	}

	public void DisableCamera(){
		Camera cam = gameObject.GetComponentInChildren<Camera> ();
		if (cam != null) {
			cam.enabled=false;
		}
	}

	public void FadeIntoScene(Fader.FadeCallbackEvent finishCallback = null){
		if (!fading)
			StartCoroutine (FadeInCoroutine (finishCallback));
	}
	
	public void FadeOutOfScene(Fader.FadeCallbackEvent finishCallback = null){
		if (!fading)
			StartCoroutine (FadeOutCoroutine (finishCallback));
	}

	void StopFading() {
		fading = false;
	}


	IEnumerator FadeInCoroutine(Fader.FadeCallbackEvent finishCallback){
		if (backing != null) {
			backing.enabled = true;
			backing.PlayForward ();
			// StopFading, run when the tween finishes, is the only thing that ends the wait loop
			// below.
			backing.onFinished.Add(stopDelegate);
		}
		fading = backing != null;

		while (fading) {
			yield return eof;
		}

		fading = false;
		if (finishCallback != null) {
			finishCallback ();
		}
		// Clear removes every handler on the tween, not only stopDelegate, which is why each fade
		// adds it again.
		if (backing != null)
			backing.onFinished.Clear ();
	}
	
	IEnumerator FadeOutCoroutine(Fader.FadeCallbackEvent finishCallback){
		if (backing != null) {
			backing.enabled = true;
			backing.PlayReverse ();
			backing.onFinished.Add(stopDelegate);
		}
		fading = backing != null;

		while (fading) {
			yield return eof;
		}

		if (finishCallback != null) {
			finishCallback ();
		}
		if (backing != null)
			backing.onFinished.Clear ();
	}


}
