/*
 * Moves the object toward TargetPoint so that it arrives as TravelTime runs out.
 */
using UnityEngine;


/**
 *  intervalë™ì•ˆ íŠ¹ì • ìœ„ì¹˜ë¡œ ì´ë™ì‹œí‚¨ë‹¤.
 */
public class MoveToPosition : MonoBehaviour
{
    public Transform TargetPoint;
    public float TravelTime;

    float _elapsedTime;

	// Use this for initialization
	void Start ()
    {
        _elapsedTime = 0;
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (_elapsedTime < TravelTime)
        {
            // The fraction is frame time over time left, e.g. 0.1 s of 0.5 s covers a fifth of the
            // gap; Lerp clamps the last frame's fraction to 1.
            transform.position = Vector3.Lerp(transform.position, TargetPoint.position, Time.deltaTime / (this.TravelTime - _elapsedTime));
            _elapsedTime += Time.deltaTime;
        }
	}
}
