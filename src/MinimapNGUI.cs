/*
 * Hooks the scene's map camera to minimapRT once. Update looks for the camera each frame until it
 * is found, binds it, sets it to clear depth only, renders one frame and marks itself initialized.
 * Start forces its NGUI panel fully opaque.
 */
using UnityEngine;

public class MinimapNGUI : MonoBehaviour {
	
	#region Private members
	bool initialized = false;
	// Reference to map camera reference
	private Camera mapReference;
	
	//Minimap RT
	[SerializeField]
	private RenderTexture minimapRT;
	
	//Minimap's plane
	[SerializeField]
	private GameObject minimap;
	
	private static MinimapNGUI _instance;
	#endregion
	/// <summary>
	/// Property
	/// </summary>
	public static MinimapNGUI Singleton
	{
		get { return _instance;}
	}
	#region Unity methods
	void Awake() {
		_instance = this;
	}
	
	// Use this for initialization
	void Start () {
		// Set our panel alpha to max
		UIPanel mp = GetComponent<UIPanel > ();
		if(mp!=null)mp.alpha = 1.0f;
	}
	
	// Update is called once per frame
	void Update () {
		if(!initialized){
			// If we havent found reference yet, try find it
			if(mapReference ==null)
			{
				GameObject mapReferenceCameraGameObject = GameObject.Find ("Map Camera Reference");
				if(mapReferenceCameraGameObject!=null) {
					this.mapReference = mapReferenceCameraGameObject.GetComponent<Camera>();
					this.mapReference.enabled = true;
					this.mapReference.targetTexture = minimapRT;
				}
				else {
					Debug.LogError("Map Camera Reference not found");
					// Returns and retries on the next frame; the error is logged on every frame
					// the camera is missing.
					return;
				}
			}
		
			// Now setup for rendering
			if(mapReference!=null && minimapRT!=null)
			{
				this.mapReference.enabled = true;
				this.mapReference.targetTexture = minimapRT;
				// Depth-only clearing keeps the render texture's previous colours, so new drawing
				// lands on top of them. The camera stays enabled afterwards and keeps rendering
				// into minimapRT every frame.
				this.mapReference.clearFlags = CameraClearFlags.Depth;
				this.mapReference.Render();
				initialized = true;
			}
			
		}
	}
	#endregion
}
