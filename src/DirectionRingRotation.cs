/*
 * Places a direction ring mesh at a position, turned about the Y axis, and hides it when the angle
 * is -1.
 */
using UnityEngine;

public class DirectionRingRotation : MonoBehaviour {
	
	Transform _transform;
	
	MeshRenderer _mesh;
	
	void Awake ()
	{
		_transform = gameObject.transform;
		_mesh = GetComponent<MeshRenderer>();
	}
	
	/// <summary>
	/// Starts at 9999 so the first angle is applied unless it is exactly 9999.
	/// </summary>
	float _lastTarget=9999;
	
	public void SetDirection(float targetYRot, Vector3 pos)
	{
		if(targetYRot == -1)
		{
			_mesh.enabled = false;
			return;
		}
		if(_lastTarget != targetYRot)
		{
			_lastTarget = targetYRot;
			_transform.rotation = Quaternion.Euler(new Vector3(0,targetYRot,0));
		}
		
		_transform.position = pos;
		_mesh.enabled = true;
	}
}
