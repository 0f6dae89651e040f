/*
 * Switches the view between the main camera, with its orbit, free and top-down controllers, and a
 * separate map camera. Awake caches the main camera and controllers on this object, finds the map
 * camera by its scene object name and takes the grid manager from the assigned object. It then
 * publishes this instance as Singleton. ToggleCameraMode flips MapCamera and pushes the new mode
 * into the camera UI and the grid manager.
 */
using UnityEngine;

public class MapCameraToggle : MonoBehaviour {
	
	public GameObject MapCamRef;
	public GameObject GridManager;
	public LayerMask MainCamMask;
	public LayerMask MapCamMask;
	public bool MapCamera=false;
	private Camera _mainCam;
	private Camera _mapCam;
	private MouseOrbitCS _mouseOrbit;
	private FreeCamera _freeCamera ;
	public TopDownCamera _topdownCamera ;
	private GridManager _gm;
	public static MapCameraToggle Singleton;
	// Use this for initialization
	void Awake () {
		MapCamRef=GameObject.Find("Map Camera Reference");
		_mainCam=(Camera)gameObject.GetComponent(typeof(Camera));
		_mainCam.cullingMask = MainCamMask;
		if(MapCamRef==null)
		{
			Debug.LogError("******************************MapCamRef = null");
		
		}	
		if(MapCamRef !=null) _mapCam=(Camera)MapCamRef.GetComponent(typeof(Camera));
		_mouseOrbit=(MouseOrbitCS)gameObject.GetComponent(typeof(MouseOrbitCS));
		_freeCamera=(FreeCamera)gameObject.GetComponent(typeof(FreeCamera));
		_topdownCamera=(TopDownCamera)gameObject.GetComponent(typeof(TopDownCamera));
		_gm=(GridManager)GridManager.GetComponent(typeof(GridManager));
		Singleton=this;
	}
		public void ToggleCameraMode()
		{
			MapCamera = !MapCamera;
			// Entering map mode disables every controller on this object. Leaving it re-enables
			// only the main camera and the top-down controller, so the orbit and free camera stay
			// disabled until something else turns them on.
			if(MapCamera)
			{
				_mainCam.enabled=false;
				_mouseOrbit.enabled=false;
				_freeCamera.enabled=false;
				_topdownCamera.enabled = false;
				ClientCameraUI.Singleton.MapMode=true;
				_gm.MapMode=true;
				// Gives the map camera a 16:9 aspect while map mode is on. Leaving map mode sets
				// it back to square (1).
				if(_mapCam !=  null) _mapCam.aspect=1.7777778f;
				
			}
			else
			{
				_mainCam.enabled=true;
				_topdownCamera.enabled=true;
				ClientCameraUI.Singleton.MapMode=false;
				_gm.MapMode=false;
				if(_mapCam != null) _mapCam.aspect= 1F;
				
			}
		}
}
