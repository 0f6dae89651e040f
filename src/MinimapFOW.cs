/*
 * Renders the fog-of-war layer from the cloned map camera that MinimapBase creates.
 * AssignTextureToUITexture must come first to supply the render texture and the shared UITexture.
 * Start then attaches an FOWImageEffect and points the camera at that texture with a white clear
 * and an empty culling mask. It also disables the camera, so it draws only when Update calls
 * Render, one frame in five.
 */
using UnityEngine;

/// <summary>
/// Class that render FOW
/// </summary>
public class MinimapFOW : MonoBehaviour {
	#region Public properties
	// Singleton
	private static MinimapFOW _instance;
	public static MinimapFOW Singleton {
		get {
			return _instance;
		}
	}
	
	public float fowRatio = 1.7f;
	#endregion
	
	#region Private members
	// Map camera reference
	private Camera mapReference;
	
	// FOW's RT
	public RenderTexture fowRT;
	
	// UITexture
	public UITexture minimapUITexture;
	
	// Aux FOW image effect on map camera reference
	FOWImageEffect fowImageEffectOnMapCameraReference;
	#endregion
	
	#region Unity methods
	void Awake() {
		_instance = this;
	}
	
	void Start () {
		this.InitFOWRender();
	}
	
	void Update()
	{
		// Renders on frames 2, 7, 12 and so on: a fog refresh every fifth frame.
		if(Time.frameCount % 5 == 2) // Don't do this every frame
			this.mapReference.Render();
	}
	#endregion
	
	#region Private methods
	private void InitFOWRender() {
		// First, find aux or create aux to hold the image effect
		if(fowImageEffectOnMapCameraReference ==null) {
			// First, get camera
			Camera mapReferenceAsCamera = this.GetComponent<Camera>();
			if(mapReferenceAsCamera==null) {
				Debug.LogError("FOW Camera doesnt have a camera attached");
				return;
			}
			this.mapReference = mapReferenceAsCamera.GetComponent<Camera>();
			
			// Now, add the script
			fowImageEffectOnMapCameraReference = 
				gameObject.AddComponent<FOWImageEffect>();
			// Flip to the UV
			fowImageEffectOnMapCameraReference.flipUV = false;
		}
		
		// Now, need to setup the colors of the FOWs
		if(this.mapReference!=null) {
			// Use the fow rt
			this.mapReference.targetTexture = fowRT;
			
			// We only need one color 
			this.mapReference.cullingMask = 0;

			// Replaces the Unlit/Texture shader that MinimapBase set on the same material, which
			// holds _MainTex, _FowTex and _IconsTex.
			this.minimapUITexture.material.shader = Shader.Find("Custom/Unlit/MinimapWithFogIconTexture");
			
			// Save a call per frame
			this.mapReference.clearFlags = CameraClearFlags.SolidColor;
			// Background is pretty important
			this.mapReference.backgroundColor = Color.white;
			
			// Set some param needed for our work
			this.mapReference.orthographicSize = 248f;
			
			// Disabled so the camera renders only through the manual Render call in Update, not on
			// every frame.
			this.mapReference.enabled = false;
		}
		else {
			Debug.LogError("Fail to get camera for FOW Minimap");
			return;
		}
	}
	#endregion
	
	#region Methods to be called in outside
	/// <summary>
	/// Called by MinimapBase.SpawnFOWCamera before Start; InitFOWRender needs the fowRT and
	/// minimapUITexture set here.
	/// </summary>
	internal void AssignTextureToUITexture(RenderTexture renderTexture, UITexture uITexture) {
		// Assign the render texture
		this.fowRT = renderTexture;
		
		// assign UITexture so we can refresh it
		this.minimapUITexture = uITexture;
		
		// assign the material by the fow rt
		this.minimapUITexture.material.SetTexture("_FowTex", fowRT);
	}
	#endregion
}
