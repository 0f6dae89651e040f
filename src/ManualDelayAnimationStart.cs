/*
 * Counts frame time until waitSecsBeforePlay has passed, then applies wrapMode to the attached
 * Animation and plays it, a single time.
 */
using UnityEngine;

public class ManualDelayAnimationStart : MonoBehaviour
{
	float timeCounter;
    bool played;
    public float waitSecsBeforePlay = 2f;
    public WrapMode wrapMode = WrapMode.Once;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
        if (!played)
        {
            this.timeCounter += Time.deltaTime;

            if (this.timeCounter >= this.waitSecsBeforePlay)
            {
                // Set first so the animation is started only once.
                played = true;
                this.animation.wrapMode = this.wrapMode;
                this.animation.Play();
            }
        }
	}

}
