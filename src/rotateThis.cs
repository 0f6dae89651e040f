/*
 * Spins the object about its local X, Y and Z axes at fixed degrees per second, scaled by
 * deltaTime so the speed doesn't depend on frame rate. An axis with zero speed skips its Rotate
 * call.
 */
using UnityEngine;

public class rotateThis : MonoBehaviour {

	public float rotationSpeedX=90f;
	public float rotationSpeedY=0f;
	public float rotationSpeedZ=0f;

	Transform _transform;

	void Awake(){
		_transform = transform;
	}
	void Update () {
		if(rotationSpeedX!=0f)
		_transform.Rotate(Vector3.right,rotationSpeedX*Time.deltaTime);
		if(rotationSpeedY!=0f)
		_transform.Rotate(Vector3.up,rotationSpeedY*Time.deltaTime);
		if(rotationSpeedZ!=0f)
		_transform.Rotate(Vector3.forward,rotationSpeedZ*Time.deltaTime);
	}
}
