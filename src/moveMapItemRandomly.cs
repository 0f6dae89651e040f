/*
 * Wanders an object. It moves along its own forward axis at moveSpeed units per second and, each
 * time more than moveTimeBeforeChange seconds pass, turns by a random angle about Y.
 */
using UnityEngine;

public class moveMapItemRandomly : MonoBehaviour {

	public float accumulateTime;
	public int moveTimeBeforeChange = 5; //time between direction changes in seconds
	public int moveSpeed = 3;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		accumulateTime += Time.deltaTime;

		if (accumulateTime > moveTimeBeforeChange) {
			ChangeDirection();		
			accumulateTime = 0;
		}

		gameObject.transform.Translate (Vector3.forward * Time.deltaTime * moveSpeed);
	}

	void ChangeDirection() {
		// Integer Random.Range excludes the maximum, so the turn is 0 to 179 degrees and always in
		// the same direction.
		gameObject.transform.Rotate ( Vector3.up * Random.Range(0, 180) );
	}
}
