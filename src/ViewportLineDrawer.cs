/*
 * Draws the main camera's view area as an outline on the minimap. Each frame it projects four
 * points of the main camera's view onto a horizontal plane and maps them into this map camera's
 * viewport. It then places them just beyond the map camera's near plane, so a LineRenderer traces
 * them over the map. On a server Awake deactivates the whole object, so nothing runs there.
 */
using UnityEngine;

/// <summary>
/// Class that draw a viewport border line
/// </summary>
[RequireComponent(typeof(Camera))]
public class ViewportLineDrawer : MonoBehaviour {
	#region Public members
	public Camera MainCam;
	
	/// <summary>
	/// Points are taken at the near plane plus this distance in front of the main camera, then
	/// flattened to y = Height.
	/// </summary>
	public float DistFromCam = 50.0f;
	public float Height = 10.0f;
	
	/// <summary>
	/// Viewport x of the bottom corners. With 0.2 and 0.8 the bottom edge spans the middle 60
	/// percent of the screen width, narrower than the full-width top edge.
	/// </summary>
	public float BottomRightX = 0.8f;
	public float BottomLeftX = 0.2f;
	/// <summary>
	/// A value below 0 puts the bottom edge slightly past the main camera's lower screen border.
	/// </summary>
	public float BottomY = -0.1f;
	
	public Color lineColor= Color.red;
	#endregion
	
	#region Private members
	private Camera _mapCam;
	
	private Vector3 _topLeftPt;
	private Vector3 _topRightPt;
	private Vector3 _bottomRightPt;
	private Vector3 _bottomLeftPt;
		
	private Vector3 _mapCamTopLeftPt;
	private Vector3 _mapCamTopRightPt;
	private Vector3 _mapCamBottomRightPt;
	private Vector3 _mapCamBottomLeftPt;
	
	// Line stuffs
	Vector2[] linePoints;
	LineRenderer lineRenderer;
	
	private static Shader LineShader;
	#endregion	
	
	#region UnityMethods
	private void Awake() {
		// Disabled
		if(GameUtil.IsServer())
		{
			this.gameObject.SetActive(false);
			return;
		}
		
		this.MainCam = GameObject.Find("Main Camera").GetComponent(typeof(Camera)) as Camera;
		
		// The legacy camera shortcut returns the Camera on this object, which RequireComponent
		// guarantees is present.
		this._mapCam = base.camera;
		
		this.lineRenderer = GetComponentInChildren(typeof(LineRenderer)) as LineRenderer;
		
		if(LineShader == null) {
			LineShader = Shader.Find("SolidColor");
		}
		
		if(LineShader == null) {
			Debug.LogError("Shader SolidColor cannot be find");
		}
		
		// The material is built from the SolidColor shader, and its colour and width are set only
		// here, so later changes to lineColor are not applied.
		this.lineRenderer.sharedMaterial = new Material(LineShader);
		this.lineRenderer.material.SetColor("_Color", lineColor);
		this.lineRenderer.SetColors(lineColor, lineColor);
		this.lineRenderer.SetWidth(4.0f, 4.0f);
		this.lineRenderer.receiveShadows = false;
		this.lineRenderer.castShadows = false;
	}
	
	// Use this for initialization
	void Start () {
		this.linePoints = new Vector2[5];
		this.point3Ds = new Vector3[5];
	}
	
	Vector3[] point3Ds;
	// Update is called once per frame
	void Update () {
		if(MainCam==null) {
			this.MainCam = GameObject.Find("Main Camera").GetComponent(typeof(Camera)) as Camera; 
		}
		
		
		
		// Example: with a near plane of 0.3 and DistFromCam of 50, all four points lie 50.3 units
		// in front of the main camera before their y is replaced by Height.
		this._topLeftPt = this.MainCam.ViewportToWorldPoint(
			new Vector3(0, 1, 	this.MainCam.nearClipPlane + this.DistFromCam));
		this._topLeftPt.y = this.Height;
		
		this._topRightPt = this.MainCam.ViewportToWorldPoint(
			new Vector3(1, 1, 	this.MainCam.nearClipPlane + this.DistFromCam));
		this._topRightPt.y = this.Height;
		
		this._bottomRightPt = this.MainCam.ViewportToWorldPoint(
			new Vector3(
				this.BottomRightX, 
				this.BottomY, 	
				this.MainCam.nearClipPlane + this.DistFromCam));
		this._bottomRightPt.y = this.Height;
		
		this._bottomLeftPt = this.MainCam.ViewportToWorldPoint(
			new Vector3(
				this.BottomLeftX, 
				this.BottomY, 	
				this.MainCam.nearClipPlane + this.DistFromCam));
		this._bottomLeftPt.y = this.Height;
		
		// Converts to map-camera viewport space, where 0 to 1 covers the minimap; only x and y are
		// kept.
		this._mapCamTopLeftPt = this._mapCam.WorldToViewportPoint(this._topLeftPt);
		this._mapCamTopRightPt = this._mapCam.WorldToViewportPoint(this._topRightPt);
		this._mapCamBottomRightPt = this._mapCam.WorldToViewportPoint(this._bottomRightPt);
		this._mapCamBottomLeftPt = this._mapCam.WorldToViewportPoint(this._bottomLeftPt);
		
		this.linePoints[0] = new Vector2(this._mapCamTopLeftPt.x, this._mapCamTopLeftPt.y);
		this.linePoints[1] = new Vector2(this._mapCamTopRightPt.x, this._mapCamTopRightPt.y);
		this.linePoints[2] = new Vector2(this._mapCamBottomRightPt.x, this._mapCamBottomRightPt.y);
		this.linePoints[3] = new Vector2(this._mapCamBottomLeftPt.x, this._mapCamBottomLeftPt.y);
		this.linePoints[4] = this.linePoints [0];
		
		// A hair past the map camera's near plane, so the outline sits in front of everything that
		// camera renders.
		float minDist = this._mapCam.nearClipPlane +0.00001f;
		for(int i =0 ; i<5; i++) {
			this.point3Ds [i] = this._mapCam.ViewportToWorldPoint(new Vector3(
				this.linePoints[i].x, 
				this.linePoints[i].y,
				minDist
				));
		}
		// Closes the loop: the fifth point repeats the first.
		this.point3Ds [4] = this.point3Ds [0];
		
		// Draw line
		this.lineRenderer.SetVertexCount(10);
		
		// Draw left loop
		for(int i=0;i<5;i++) {
			this.lineRenderer.SetPosition(i, this.point3Ds [i]);
		}
		
		// Draw right loop
		for(int i=0;i<5;i++) {
			// Vertices 5 to 9 are points 4, 3, 2, 1 and 0, so the line runs around the outline and
			// then back along it, ending where it started.
			this.lineRenderer.SetPosition(5+i, this.point3Ds[4-i]);
		}
	}
	#endregion
}
