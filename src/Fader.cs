/*
 * Draws a full-screen black texture over the GUI and fades it between opaque and clear in about
 * one second. Only one fade runs at a time, and an optional callback fires when it ends. The first
 * instance becomes Singleton, and later instances still work but can't be reached through it.
 */
using UnityEngine;
using System.Collections;

public class Fader : MonoBehaviour {

	private static Fader _instance;
	
	public Texture screen;
	[SerializeField]
	private float alphaValue = 1.0f;
	[SerializeField]
	private bool fading;
	private const float fadeTime = 1.0f; 
	private WaitForEndOfFrame eof = new WaitForEndOfFrame();
	
	public static Fader Singleton
	{
		get
		{
			return _instance;
		}
	}
	
	void Awake(){
		if (_instance == null)
			_instance = this;
	}
	
	void OnGUI(){
		// A lower GUI depth draws in front of GUI at higher depths. Alpha is alphaValue divided by
		// the 1-second fadeTime, so 1 is fully opaque.
		GUI.depth = -100;
		GUI.color = new Color (0.0f, 0.0f, 0.0f, (alphaValue / fadeTime));
		
		if (screen != null)
			GUI.DrawTexture (new Rect (0,0, Screen.width, Screen.height), screen);
	}

	public delegate void FadeCallbackEvent();
	public void FadeOutOfScene(FadeCallbackEvent finishCallback = null){
		if (!fading)
			StartCoroutine (FadeOutCoroutine (finishCallback));
	}
	public void FadeIntoScene(FadeCallbackEvent finishCallback = null){
		if (!fading)
			StartCoroutine (FadeInCoroutine (finishCallback));
	}
	
	IEnumerator FadeInCoroutine(FadeCallbackEvent finishCallback){
		fading = true;
		
		while (true) {
			if (alphaValue > 0.0f) {
				// Alpha drops by the elapsed seconds, so a full fade takes one second at any frame
				// rate. The clamp lets the exact check against 0 end the loop.
				alphaValue -= Time.deltaTime;
				if (alphaValue < 0.0f)
					alphaValue = 0.0f;
			}
			if (alphaValue == 0.0f) 
				break;
			yield return eof;
		}
		
		fading = false;

		if (finishCallback != null)
			finishCallback ();
	}
	IEnumerator FadeOutCoroutine(FadeCallbackEvent finishCallback){
		fading = true;
		
		while (true) {
			if (alphaValue < 1.0f) {
				alphaValue += Time.deltaTime;
				if (alphaValue > 1.0f)
					alphaValue = 1.0f;
			}
			if (alphaValue == 1.0f) 
				break;
			yield return eof;
		}
		
		fading = false;
		if (finishCallback != null)
			finishCallback ();

	}
	
}
