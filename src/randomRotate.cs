/*
 * Eases the object toward a new random rotation picked every rotateEverySecond seconds. The easing
 * factor grows with elapsed game time, so the turns get quicker the longer the scene runs.
 */
using UnityEngine;

public class randomRotate : MonoBehaviour {
	public float rotateEverySecond=1;
	Quaternion rotTarget;
	Transform _transform;

	void Start(){
		_transform = transform;
		randomRot();
		InvokeRepeating("randomRot", 0, rotateEverySecond);
	}

	void Update(){
		_transform.rotation=Quaternion.Lerp(_transform.rotation,rotTarget,Time.time*Time.deltaTime);
	}

	void randomRot(){
		rotTarget=Random.rotation;
	}

}
