/*
 * Times an alert marker from the moment it wakes. After FadeOutTime seconds it starts fading its
 * material's alpha from 1 toward 0, and after DisableTime seconds it deactivates its GameObject.
 */
using UnityEngine;
using System.Collections;

public class MiniMapNotification : MonoBehaviour {
	
	#region Public properties
	public float FadeOutTime = 5.0f;
	public float DisableTime = 10.0f;
	#endregion
	#region Private Members
	private bool _fadeOutStarted = false;
	private float _startTime = 0.0f;
	#endregion

	
	#region UnityMethod
	void Awake() {
		_startTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		if(!_fadeOutStarted && Time.time >= (_startTime + FadeOutTime))
		{
			//Start fading out
			StartCoroutine(FadeOut());
			// Keeps later frames from starting a second fade coroutine.
			_fadeOutStarted = true;
		}
		
		if(Time.time >= (_startTime + DisableTime))
		{
			//Disable
			this.gameObject.SetActive(false);
		}
	}
	#endregion
	
	IEnumerator FadeOut()
	{
		float counter = 1.0f;
		
		// Alpha drops by 0.01 per frame, so the fade lasts about 100 frames, roughly 1.7 seconds
		// at 60 frames per second, whatever FadeOutTime and DisableTime are.
		while(counter>=0.0f)
		{
			Color tempColor = renderer.material.color;
			tempColor.a = counter;
			renderer.material.color = tempColor;
			
			yield return null;
			
			counter-=0.01f;
		}
	}
}
