/*
 * Draws unit symbols into SymbolRT for the minimap. It starts disabled and is enabled by
 * MinimapBase after the base capture. On its first Update it takes over the shared map camera,
 * limits it to the MinimapSymbol layer with a transparent background and disables it. From then on
 * it renders the camera manually two frames in every eight, and the result reaches the UITexture
 * material as _IconsTex.
 */
using UnityEngine;

/// <summary>
/// Class that take care of rendering minimap symble layer
/// </summary>
public class MinimapSymbol : MonoBehaviour {
	#region Public properties
	// Singleton
	private static MinimapSymbol _instance;
	public static MinimapSymbol Singleton {
		get {
			return _instance;
		}
	}
	#endregion
	
	#region Private members
	// Are we ready to render?
	private bool rdyToRender = false;
	
	// Map camera reference
	private Camera mapReference;
	
	// Minimap's RT
	[SerializeField]
	private RenderTexture SymbolRT;
	
	// UITexture
	[SerializeField]
	private UITexture minimapUITexture;
	#endregion
	
	#region Unity methods
	void Awake() {
		_instance = this;	
		// Stays off until MinimapBase.Start enables it, so the base layer is captured before this
		// class retargets the same camera.
		this.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(!rdyToRender)
		{
			this.InitSymbolRender();
			this.AssignTextureToUITexture();
			// Set even when the camera was not found, so initialization is attempted only once.
			rdyToRender = true;
		}
		
		this.CaptureTexture();
	}
	#endregion
	
	#region Private methods
	private void CaptureTexture() {
		// This is a bitwise AND, not a modulo. Only frame counts whose bits 0 and 2 are both clear
		// render, which means frames equal to 0 or 2 modulo 8.
		if((Time.frameCount&5)!=0)
			return;
		// Render the current frame
		if(this.mapReference!=null)
			this.mapReference.Render();
	}
	
	private void InitSymbolRender() {
		// First, find the Map Camera Reference
		GameObject mapReferenceCameraGameObject = GameObject.Find ("Map Camera Reference");
		if(mapReferenceCameraGameObject==null) {
			Debug.LogError("Map Camera Reference not found");
			return;
		}
		
		// Get the camera from Map Camera Reference
		this.mapReference = mapReferenceCameraGameObject.GetComponent<Camera>();
		
		// Bind it to our RT
		this.mapReference.targetTexture = SymbolRT;
		
		// Setup cullingMask (this is crucial for speed)
		this.mapReference.cullingMask = 
			GameUtil.GetLayerMask(LayerEnum.MinimapSymbol);
		
		// Always set to Unlit/ mode
		this.minimapUITexture.material.shader = Shader.Find("Custom/Unlit/MinimapWithFogIconTexture");
		
		
		// Save a call per frame
		this.mapReference.clearFlags = CameraClearFlags.SolidColor;
		// Background is pretty important
		this.mapReference.backgroundColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		
		// Turned off so the camera renders only through CaptureTexture; the alpha-0 background
		// leaves areas without symbols transparent.
		this.mapReference.enabled = false;
	}
	
	// Assign the texture to our UITexture, with Unlit/Texture (since it's unlit and independent from lighting)
	private void AssignTextureToUITexture() {
		this.minimapUITexture.material.SetTexture("_IconsTex", this.SymbolRT);
	}
	#endregion
}
