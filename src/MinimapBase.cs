/*
 * Builds the minimap in one pass on its first frame. It takes the scene's map camera, renders the
 * static layers once into minimapRT and feeds that texture to the UITexture. It then clones the
 * camera as a fog-of-war renderer, enables the symbol layer and switches itself off. The same
 * UITexture material ends up holding _MainTex from here, _FowTex from MinimapFOW and _IconsTex
 * from MinimapSymbol. The map camera is shared: after this single capture, MinimapSymbol retargets
 * it to its own render texture.
 */
using UnityEngine;

/// <summary>
/// This class render the everlasting part of minimap: background, ground, towers, and bases
/// </summary>
public class MinimapBase : MonoBehaviour {
	#region Public properties
	// Reference to symbol layer minimap
	public MinimapSymbol symbolMinimap;
	#endregion
	
	#region Private members
	// Reference to map camera reference
	private Camera mapReference;
	
	//Minimap's RT
	[SerializeField]
	private RenderTexture minimapRT;
	
	//Minimap's UITexture
	[SerializeField]
	private UITexture minimapUITexture;
	
	// FOW's RT
	[SerializeField]
	private RenderTexture fowRT;
	#endregion
	
	#region Public members
	// Are we ready?
	public bool ready = false;
	#endregion
	
	#region Unity methods
	private void Awake() {
		
	}
	
	// Start on first frame
	private void Start () {
		// Try to find reference if we haven't found it
		if(this.mapReference==null)
			this.InitBaseMapRender ();
		
		// Capture the base video & store it to our RTs
		this.CaptureTexture ();
		
		// Assign the captured RT to the UITexture
		this.AssignTextureToUITexture ();
		
		// Spawn FOW camera that will render to our fow RT
		this.SpawnFOWCamera();
		
		// Enabled the symbol minimap
		symbolMinimap.enabled = true;
		
		// Set ready
		this.ready = true;
		
		// Disable self
		this.enabled = false;
	}
	#endregion
	
	#region Private methods
	/**
	 * Init the base render, the conterpart is a copy from the Map camera reference
	 **/
	private void InitBaseMapRender() {
		// First, find the Map Camera Reference
		GameObject mapReferenceCameraGameObject = GameObject.Find ("Map Camera Reference");
		// Without the camera the method stops here and Start's capture does nothing; Start still
		// enables the symbol layer and marks itself ready.
		if(mapReferenceCameraGameObject==null) {
			Debug.LogError("Map Camera Reference not found");
			return;
		}
		
		// Get the camera from Map Camera Reference
		this.mapReference = mapReferenceCameraGameObject.GetComponent<Camera>();
		
		// Enable it
		this.mapReference.enabled = true;
		
		// Bind it to our RT
		this.mapReference.targetTexture = minimapRT;
		
		// Setup cullingMask (this is crucial for speed)
		this.mapReference.cullingMask = 
			GameUtil.GetLayerMask(LayerEnum.Radar) |
				GameUtil.GetLayerMask(LayerEnum.Default) | 
				GameUtil.GetLayerMask(LayerEnum.Walls) |
				GameUtil.GetLayerMask(LayerEnum.Debris) |
				GameUtil.GetLayerMask(LayerEnum.InteractiveBullet);
		
		// Always set to Unlit/ mode
		this.minimapUITexture.material.shader = Shader.Find("Unlit/Texture");
	}
	
	private void SpawnFOWCamera() {
		// First, find the Map Camera Reference
		GameObject mapReferenceCameraGameObject = GameObject.Find ("Map Camera Reference");
		if(mapReferenceCameraGameObject==null) {
			Debug.LogError("Map Camera Reference not found");
			return;
		}
		
		// Create a clone of the map camera reference
		GameObject fowCameraGameObject = (GameObject) Instantiate( mapReferenceCameraGameObject );
		fowCameraGameObject.name = "Camera_FOW";
		
		// Add a MinimapFOW script
		fowCameraGameObject.AddComponent<MinimapFOW>();
		// Init the rt
		MinimapFOW fowMinimap = fowCameraGameObject.GetComponent<MinimapFOW>();
		// AssignTextureToUITexture runs right after AddComponent and before the new component's
		// Start, so fowRT is already set when InitFOWRender binds it as the camera target.
		if(fowMinimap!=null) {
			fowMinimap.AssignTextureToUITexture(fowRT, minimapUITexture);
		}
		
		// Find and disable the viewport line drawer
		ViewportLineDrawer viewportLineDrawer = fowCameraGameObject.GetComponent<ViewportLineDrawer>();
		// The clone carries a copy of any ViewportLineDrawer on the original; switching it off
		// leaves only the original drawing the view outline.
		if(viewportLineDrawer!=null) {
			viewportLineDrawer.enabled = false;
		}
	}
	
	// Capture our minimap
	private void CaptureTexture() {
		// Render the current frame
		if(this.mapReference!=null)
			this.mapReference.Render();
	}
	
	// Assign the texture to our UITexture, with Unlit/Texture (since it's unlit and independent from lighting)
	private void AssignTextureToUITexture() {
		// This texture is captured once in Start; nothing in this class refreshes minimapRT again.
		this.minimapUITexture.material.SetTexture("_MainTex", this.minimapRT);
	}
	#endregion
}
