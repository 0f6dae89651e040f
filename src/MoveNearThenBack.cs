/*
 * Moves an object back and forth along world X between minX and maxX at moveSpeed units per
 * second.
 */
using UnityEngine;

public class MoveNearThenBack : MonoBehaviour {

	float currentX;
	public float moveSpeed = 300;
	public int maxX = 50;
	public int minX = -300;

	// Use this for initialization
	void Start () {
		currentX = minX;
	}
	
	// Update is called once per frame
	void Update () {
		gameObject.transform.position = new Vector3(currentX, gameObject.transform.position.y, gameObject.transform.position.z);
		currentX += moveSpeed * Time.deltaTime;

		if (currentX > maxX || currentX < minX) {
			// The bound is crossed before the flip, so the next frame writes the overshoot. At 60
			// frames per second a step is 5 units, and x can reach 55 before heading back.
			moveSpeed *= -1; 
		}
	}
}
