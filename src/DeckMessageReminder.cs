/*
 * Shows a label with a color tween for five seconds per ShowMessage call, counting down in Update
 * and hiding both once the timer drops below zero. Awake hides them at the start, so the initial
 * 3-second countdown only disables them again.
 */
using UnityEngine;

public class DeckMessageReminder : MonoBehaviour 
{

	private UILabel TheLabel;
	private TweenColor TheTween;
	
	public float alive = 3f;
	
	// Use this for initialization
	void Awake () 
	{
		TheLabel = GetComponent<UILabel>();
		TheTween = GetComponent<TweenColor>();
		TheLabel.enabled = false;
		TheTween.enabled = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Once alive is below zero, counting stops until ShowMessage resets it to 5.
		if(alive >= 0)
		{
			alive -= Time.deltaTime;
			
			if(alive < 0)
			{
				TheLabel.enabled = false;
				TheTween.enabled = false;
			}
		}
	}
	
	public void ShowMessage(string s)
	{
		alive = 5f;
		TheLabel.text = s;
		TheLabel.enabled = true;
		TheTween.enabled = true;
	}
	
}
