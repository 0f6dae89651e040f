using UnityEngine;

/// <summary>
/// Flies the camera over the map with no target: the move axes pan along the ground, holding the
/// right mouse button turns it, the scroll wheel raises and lowers it.
/// </summary>
[AddComponentMenu("Camera-Control/Free Camera")]
public class FreeCamera : MonoBehaviour {

	public float MoveSpeed = 30f;
	public float TurnSpeed = 120f;
	public float ClimbSpeed = 200f;

	void LateUpdate ()
	{
		Transform t = transform;
		if(Input.GetMouseButton(1))
		{
			Vector3 angles = t.eulerAngles;
			angles.x -= Input.GetAxis("Mouse Y") * TurnSpeed * Time.deltaTime;
			angles.y += Input.GetAxis("Mouse X") * TurnSpeed * Time.deltaTime;
			t.rotation = Quaternion.Euler(angles.x, angles.y, 0);
		}

		Vector3 forward = t.forward;
		forward.y = 0;
		Vector3 move = forward.normalized * Input.GetAxis("Vertical") + t.right * Input.GetAxis("Horizontal");
		t.position += move * MoveSpeed * Time.deltaTime + Vector3.up * Input.GetAxis("Mouse ScrollWheel") * ClimbSpeed * Time.deltaTime;
	}
}
