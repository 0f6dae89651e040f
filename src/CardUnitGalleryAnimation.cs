/*
 * Plays the Static clip once and, each time no clip is playing, picks Idle with a chance of about
 * one in fifteen (a random number in 0..1.5 at or below 0.1), otherwise Static again. With no
 * animation component the script disables itself.
 */
using UnityEngine;

public class CardUnitGalleryAnimation : MonoBehaviour {
	
	string staticAnimation = "Static";
	string idleAnimationName = "Idle";
	
	void Start () {
		if(animation == null) {
			this.enabled = false;
			return;
		}
		
		animation.wrapMode = WrapMode.Once;
		animation.CrossFade(staticAnimation);
	}
	
	void Update() {
		if(animation.isPlaying) {
			return;
		} else {
			float rand = Random.Range(0, 1.5f);
			if(rand <= 0.1f) {
				animation.CrossFade(idleAnimationName);
			} else {
				animation.CrossFade(staticAnimation);
			}
		}
	}
}
