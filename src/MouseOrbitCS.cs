/*
 * Drives a third-person camera that orbits a target GameObject. The Target setter picks zoom,
 * distance limits and height for either a formation or a plain object. On clients, LateUpdate
 * builds a look-at point from the target and then either turns yaw towards the grid's tile
 * selector or applies mouse and right-stick input. It then places the camera behind that point
 * with ComputePosition and tilts it up until it clears the terrain. On a server,
 * UpdateServerCamera runs a simpler orbit that uses Distance and Height instead.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Orbit with zoom")]
public class MouseOrbitCS : MonoBehaviour {

	private FormationMemSpawner _targetFormation;
	private GameObject _target;
	public GameObject Target{
		get { return _target;}
		// Settings are reset only when a different object is assigned. IsMovingSelector is cleared
		// on every assignment, even when the same object is assigned again. A formation target
		// gets zoom 15 within 4–30 and a height taken from its stat's camera settings. Any other
		// target gets zoom 30 within 5–30, height 8 and a minimum pitch of -5.
		set {
			  if(_target!=value)
			  {
				_targetFormation=null;
				_target = value;
				if(_target!=null)
				{
					FormationPropertyConfigurator formationConfig=FormationConfiguratorManager.Singleton.GetConfigurator(_target);
					if(formationConfig!=null)
					{
						FormationUnitStat stat=FormationDataMB.Singleton.GetFormationStat(formationConfig.TheFormation.TheActorType);
						_currentZoomDistance=15f;
						DistanceMin=4f;
						DistanceMax=30f;
						_height=stat.CameraSettings.HeightOffset;
						_targetFormation=formationConfig.TheFormation.TheClientMemSpawner;
					}
					else
					{
						_currentZoomDistance=30f;
						_height=8f;
						DistanceMax=30f;
						DistanceMin=5f;
						YMinLimit=-5f;
					}
					// Starts the orbit yaw at the target's heading, so the camera begins behind
					// it.
					_x=_target.transform.rotation.eulerAngles.y;
				}
			  }
			IsMovingSelector=false;
		}
	}

	public bool ShowLabel=true;
	public float Distance = 5.0f;
	public float CameraSpeed = 0.005f;

	public float YMinLimit=-5;
	public float YMaxLimit=80;
	
	public float DistanceMin = 5.0f;
	public float DistanceMax = 30f;
	
	public float Height=2;
	public float XSpeed = 120f;
	public float YSpeed = 120f;
	public static MouseOrbitCS Singleton{get;set;}
	
	/// <summary>
	/// The constructor, Awake and Start all assign Singleton, so it points at whichever instance
	/// ran one of them last.
	/// </summary>
	public MouseOrbitCS()
	{
		Singleton=this;
	
	}
	public void Awake()
	{
		Singleton=this;
		
	}
	
	// Use this for initialization
	void Start () {
		_transform=gameObject.transform;
		ResetCamera();
		Singleton=this;
		GameUtil.MainCamera=gameObject;
		_zoomTimer=Time.time;
	}
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.L))
		{
			ResetCamera();
		}
		
		// The D-pad toggles zoom at most once per second, because _zoomTimer is refreshed after
		// each toggle.
		if(Input.GetAxis("DpadY")>0)
		{
			if(_zoomTimer + 1 < Time.time)
			{
				ToggleZoom();
				_zoomTimer=Time.time;
			}
		}
	}

	/// <summary>
	/// Any distance of 10 or less becomes 15, and anything above 10 becomes 10. For example, 30
	/// goes to 10, then to 15, then back to 10.
	/// </summary>
	void ToggleZoom()
	{
		if (this._currentZoomDistance <= 10){
			_currentZoomDistance = 15f;
		}else{
			_currentZoomDistance = 10f;
		}
	}
	
	private float _currentZoomDistance=30;
	
	private float _x = 0.0f;
	private float _y = 0.0f;
	
	Transform _transform;
	
	private float _zoomTimer;
	private float _height;
	
	/// <summary>
	/// When true, and Triangle or space is not held, LateUpdate turns the camera towards the tile
	/// selector instead of reading orbit input. Any stick or mouse movement clears it.
	/// </summary>
	public bool IsMovingSelector;
	// Update is called once per frame
	void LateUpdate () 
	{
		if(GameUtil.IsServer())
		{
		    UpdateServerCamera();	
			return;
		}
		
		
		if(Target)
		{
			Vector3 lookAtPosition;
			if(_targetFormation != null )
			{
				lookAtPosition = _targetFormation.GetTargetLookingPos() ;
			}
			else
			{
				lookAtPosition = Target.transform.position;
			}
			
			// Raises the look-at point by _height along the target's own up axis. ComputePosition
			// reads this value, so it must be set before any position is computed this frame.
			_lookAtPosition=lookAtPosition+Target.transform.up * _height;
			
			float axisX=Input.GetAxis("Right Stick X");
			float axisY=Input.GetAxis("Right Stick Y");
			float mouseY=Input.GetAxis("Mouse Y");
			float mouseX=Input.GetAxis("Mouse X");
			
			if(axisX!=0 || axisY !=0 || mouseX!=0 || mouseY!=0)
			{
				IsMovingSelector=false;
			}
				if(IsMovingSelector && !Input.GetButton("Triangle") && !Input.GetKey("space"))
				{
						OrientateCameraToSelector();
				}
				else
				{
					// Input is scaled by CameraSpeed*360. With the default 0.005, a mouse axis
					// value of 1 turns the camera 1.8 degrees. Mouse Y is subtracted, while stick
					// Y is added.
					_x += mouseX * CameraSpeed *360;  
					_y -= mouseY * CameraSpeed*360;
						
					_x += axisX * CameraSpeed *360;  
					_y += axisY * CameraSpeed *360; 

					_y = ClampAngle(_y, YMinLimit, YMaxLimit);
					if(ClientManager.Singleton.ArmyInControl != null)
					{
						// Scroll zoom applies only while an army is under control. A scroll of 0.1
						// at the default speed moves the camera 0.5 units closer, kept within
						// DistanceMin–DistanceMax.
						_currentZoomDistance=Mathf.Clamp(_currentZoomDistance - Input.GetAxis("Mouse ScrollWheel") *CameraSpeed * 1000, DistanceMin, DistanceMax);
					}
				
				    	Quaternion rotation = Quaternion.Euler(_y, _x, 0);
				        _transform.rotation = rotation;
				}
			
				_transform.position = ComputePosition(_currentZoomDistance);

				ShiftCameraAboveGround();
			}
		}
	
	
	/// <summary>
	/// Acts only when the selector is more than about 0.16 units from the target horizontally and
	/// vertically combined. The turn rate is 1.5 times the remaining yaw gap per second, so a 90°
	/// gap turns at 135°/s at first and then eases off. Afterwards _x is synced to the actual yaw,
	/// so manual input resumes from the new heading.
	/// </summary>
	private void OrientateCameraToSelector()
	{
		Vector3 position;
	
		position=(GridManager.Singleton.TileSelector.transform.position-Target.transform.position);
		if(position.sqrMagnitude>0.025f)
		{
			float angle=Quaternion.LookRotation(position).eulerAngles.y;
			
			float temp=Mathf.DeltaAngle(_x,angle);
			
			if(temp>180f)
			{
				temp-=360f;
			}
			else if(temp <-180f)
			{
				temp+=360f;
			}
			temp=Mathf.Abs(temp);
		
			Quaternion lookAtRotation=(Quaternion.Euler(_y,angle,0));
			_transform.rotation=Quaternion.RotateTowards(_transform.rotation,lookAtRotation,temp*Time.deltaTime*1.5f);
		
			_x=_transform.rotation.eulerAngles.y;
		}
		
		_transform.position = ComputePosition(_currentZoomDistance);
}
	
	private void UpdateServerCamera()
	{
		if (Target) 
		{
		
		_x += Input.GetAxis("Mouse X") * XSpeed  * 0.02f;
		_y -= Input.GetAxis("Mouse Y") * YSpeed  * 0.02f;
			
		// Input.GetAxis throws UnityException for an axis not defined in the input settings. The
		// catch lets the mouse orbit work without stick axes.
		try{
		
		_x += Input.GetAxis("Right Stick X") * XSpeed  * 0.02f;
		_y += Input.GetAxis("Right Stick Y") * YSpeed  * 0.02f;
			
		}
		
		catch(UnityException)
		{}
		
		
		_y = ClampAngle(_y, YMinLimit, YMaxLimit);
		
		Quaternion rotation = Quaternion.Euler(_y, _x, 0);
		
		// The server camera zooms by Distance with scroll factor 5, and raises the look point by
		// Height in world up rather than the target's up.
		Distance = Mathf.Clamp(Distance - Input.GetAxis("Mouse ScrollWheel")*5, DistanceMin, DistanceMax);
		
		
		Vector3 negDistance = new Vector3(0.0f, 0.0f, -Distance);
		Vector3 position = rotation * negDistance + Target.transform.position+new Vector3(0,Height,0);
		
		
		
		_transform.rotation = rotation;
		_transform.position = position;
		
		}
	}
	
	/// <summary>
	/// The threshold is the target's height, unless the terrain under the camera is more than 0.75
	/// above the target, in which case the terrain height is used. Terrain is sampled once, before
	/// the loop.
	/// </summary>
	private void ShiftCameraAboveGround()
	{
		
		float playerYThreshold;
		if((Target.transform.position.y+0.75) >= (Terrain.activeTerrain.SampleHeight(_transform.position)+Terrain.activeTerrain.transform.position.y))
		{
			playerYThreshold=Target.transform.position.y;
		}
		else
		{
			playerYThreshold=Terrain.activeTerrain.SampleHeight(_transform.position)+Terrain.activeTerrain.transform.position.y;
		}
		
		
		// Pitch rises 0.1° per step and the position is recomputed until the camera is 0.75 above
		// the threshold. Euler x is reported as 0–360, so the range check accepts values above 355
		// or below 80 (with limits -5 and 80), and the loop stops once the pitch leaves that
		// range.
		while(_transform.position.y < playerYThreshold+0.75) 
		{
			Vector3 newEulers=_transform.rotation.eulerAngles;
			newEulers+= new Vector3(0.1f,0,0);
			if(newEulers.x > 360+YMinLimit || newEulers.x < YMaxLimit)
			{
				_transform.rotation=Quaternion.Euler(newEulers);
				
				_transform.position = ComputePosition(_currentZoomDistance);
			}
			else
			{
				break;	
			}
		}
		
	}
	
	
	
	private Vector3 _lookAtPosition;
	
	private Vector3 ComputePosition(float zoomDistance)
	{
		// Places the camera behind _lookAtPosition along its current facing, never closer than 1
		// unit.
		Vector3 negDistance = new Vector3(0.0f, 0.0f, -Mathf.Max(zoomDistance,1));
		Vector3 position = _transform.rotation * negDistance +_lookAtPosition;
		return position;
	}
	
	/// <summary>
	/// Wraps the angle by 360 at most once before clamping. For example, 370 becomes 10 and stays
	/// 10 in -5..80, while -400 becomes -40 and is clamped to -5.
	/// </summary>
	public static float ClampAngle (float angle, float min, float max) 
	{
		if (angle < -360F)
			angle += 360F;
		if (angle > 360F)
			angle -= 360F;
		return Mathf.Clamp (angle, min, max);
	}
	
	/// <summary>
	/// Needs _transform, which Start caches before calling it. The camera is snapped onto the
	/// target's pose and its pitch and yaw are copied into _y and _x. LateUpdate then pulls it back
	/// to the zoom distance.
	/// </summary>
	public void ResetCamera()
	{
	
		if(Target==null)
		{
			return;
		}
		

		
		Debug.Log("Resetting camera");
			
		_transform.position=Target.transform.position;
		_transform.rotation=Target.transform.rotation;
		
		Vector3 angles = _transform.eulerAngles;
		_x = angles.y;
		_y = angles.x;
		
		// Make the rigid body not change rotation
		if (rigidbody) 
		{
			rigidbody.freezeRotation = true;
		}
	}

	
	
	/// <summary>
	/// Enables this orbit component and disables the FreeCamera on the same object. Both components
	/// must be present.
	/// </summary>
	internal void ToTargetMode ()
	{
        ((MouseOrbitCS)(this.GetComponent(typeof(MouseOrbitCS)))).enabled = true;
        ((FreeCamera)(this.GetComponent(typeof(FreeCamera)))).enabled = false;
   }
	
}
