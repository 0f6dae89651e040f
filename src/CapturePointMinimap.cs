/*
 * Shows one capture point on the minimap. Initialize switches on the single border object that
 * matches the point's type and hides the others, then turns the active border and the countdown by
 * the gameplay camera's Y rotation. UpdateValue drives the countdown's fill and tint through its
 * material. Update scales the whole object once, as soon as the grid's map camera exists.
 * Initialize is expected to run before UpdateValue, because UpdateValue does nothing while the
 * countdown is hidden.
 */
using UnityEngine;

public class CapturePointMinimap : MonoBehaviour {

	#region Members
	/// <summary>
	/// Initialize leaves exactly one of these five borders active; ManaBorder is the only one
	/// checked for null before use.
	/// </summary>
	public GameObject PeriodicBorder;
	public GameObject BulkBorder;
	public GameObject ManaBorder;
	public GameObject FormationHealBorder;
	public GameObject VisionBorder;
	
	/// <summary>
	/// Its material's _Cutoff and _Color carry the progress shown by UpdateValue; it is hidden for
	/// FORMATION_HEAL points.
	/// </summary>
	public Renderer Countdown;
	
	/// <summary>
	/// Set once the scale has been applied, so Update does the resize exactly one time.
	/// </summary>
	private bool findCameraReference = false;
	#endregion
	
	// used to initlaize each group of minimap properties
	public void Initialize(CapturePointType type)
	{
		if (type == CapturePointType.CONTROL_POINT) {
			PeriodicBorder.SetActive(true);
			BulkBorder.SetActive(false);
			
			if(ManaBorder!=null)
				ManaBorder.SetActive(false);
			
			FormationHealBorder.SetActive(false);
			VisionBorder.SetActive(false);
			
			Countdown.gameObject.SetActive(true);
			
			if(TopDownCamera.Singleton!=null)
			{
				if (PeriodicBorder != null) {
					// Transform.Rotate is relative, so each call adds the camera angle again;
					// calling Initialize twice on the same object would turn the border and
					// countdown twice.
					PeriodicBorder.transform.Rotate (0.0f, 0.0f, TopDownCamera.Singleton.CameraYRotation);
				}
				if(Countdown!=null)
					Countdown.transform.Rotate(0.0f,0.0f,TopDownCamera.Singleton.CameraYRotation);
			}
		}
		else if (type == CapturePointType.BULK_DAMAGE) {
			PeriodicBorder.SetActive(false);
			BulkBorder.SetActive(true);
			
			if(ManaBorder!=null)
				ManaBorder.SetActive(false);
			
			FormationHealBorder.SetActive(false);
			VisionBorder.SetActive(false);
			
			Countdown.gameObject.SetActive(true);


			if(TopDownCamera.Singleton!=null)
			{
				if (BulkBorder != null) {
					BulkBorder.transform.Rotate (0.0f, 0.0f, TopDownCamera.Singleton.CameraYRotation);
				}
				
				if(Countdown!=null)
					Countdown.transform.Rotate(0.0f,0.0f,TopDownCamera.Singleton.CameraYRotation);
			}
		}
		else if (type == CapturePointType.MANA_CRYSTAL) {
			PeriodicBorder.SetActive(false);
			BulkBorder.SetActive(false);

			if(ManaBorder!=null) {
				ManaBorder.SetActive(true);
				if (TopDownCamera.Singleton != null) {
					ManaBorder.transform.Rotate (0.0f, 0.0f, TopDownCamera.Singleton.CameraYRotation);
				}
			}

			FormationHealBorder.SetActive(false);
			VisionBorder.SetActive(false);
			
			Countdown.gameObject.SetActive(true);
			
			if(TopDownCamera.Singleton!=null && Countdown!=null)
			{

				Countdown.transform.Rotate(0.0f,0.0f,TopDownCamera.Singleton.CameraYRotation);
			}
		}
		else if (type == CapturePointType.FORMATION_HEAL) {
			PeriodicBorder.SetActive(false);
			BulkBorder.SetActive(false);
			
			if(ManaBorder!=null)
				ManaBorder.SetActive(false);
			
			FormationHealBorder.SetActive(true);
			VisionBorder.SetActive(false);
			
			// FORMATION_HEAL is the one type without a countdown, so UpdateValue ignores it.
			Countdown.gameObject.SetActive(false);
			
			if(TopDownCamera.Singleton!=null && FormationHealBorder != null)
			{
				FormationHealBorder.transform.Rotate(0.0f,0.0f,TopDownCamera.Singleton.CameraYRotation);
			}
		}
		else if (type == CapturePointType.VISION) {
			PeriodicBorder.SetActive(false);
			BulkBorder.SetActive(false);
			
			if(ManaBorder!=null)
				ManaBorder.SetActive(false);
			
			FormationHealBorder.SetActive(false);
			VisionBorder.SetActive(true);
			
			Countdown.gameObject.SetActive(true);
			
			if(TopDownCamera.Singleton!=null && VisionBorder != null)
			{
				VisionBorder.transform.Rotate(0.0f,0.0f,TopDownCamera.Singleton.CameraYRotation);
			}
			
			if(TopDownCamera.Singleton!=null && Countdown!=null)
				Countdown.transform.Rotate(0.0f,0.0f,TopDownCamera.Singleton.CameraYRotation);
		}
	}
	
	/// <summary>
	/// Returns early when Initialize hid the countdown or it has no material. Reading
	/// Renderer.material gives this renderer its own material copy, so capture points do not share
	/// one fill value.
	/// </summary>
	public void UpdateValue(float value, Color color) {
		if(Countdown==null || Countdown.gameObject.activeSelf == false || Countdown.material==null)return;
		// An exact 0 is sent as 0.001; every other value, negative or above 1 included, is passed
		// unchanged.
		Countdown.material.SetFloat("_Cutoff", value==0.0f?0.001f:value);
		Countdown.material.SetColor("_Color", color);
	}
	
	#region MonoBehaviour functions
	// Update is called once per frame
	void Update () {
		// Polls every frame until GridManager and its map camera both exist, then applies the
		// scale once.
		if(!findCameraReference)
		{
			if(GridManager.Singleton!=null) {
				Camera map = GridManager.Singleton.GetMapCamera();
				if(map!=null) {
					float orthoSize = map.orthographicSize;
					//By orthographic size to match the minimap world coordinate, to the current world size
					float ratio = orthoSize / 100.0f;
					
					Vector3 localScale = transform.localScale;
					//Scale x and z with the ratio
					localScale.x *= ratio;
					localScale.z *= ratio;
					
					transform.localScale = localScale;
					
					findCameraReference = true;
				}
			}
		}
	}
	#endregion
}
