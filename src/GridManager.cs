/*
 * Handles tile selection for the controlled army. Awake finds the camera and the MapNav, enables
 * tile colliders and hides every tile. While an army is controlled, Update handles the G, M and N
 * keys and then selects a tile either by a mouse raycast against the tile layer or through a
 * TileSelector transform moved with the axes. The chosen tile is kept in CurrentTileNode, and the
 * highlighter is placed 10 units above it. Helpers look up tiles by index, cache the map camera
 * and switch the main camera in and out of map mode. On the server the component disables itself.
 */
using UnityEngine;
using System;

public class GridManager : MonoBehaviour {
	public static GridManager Singleton;
	public Camera RayCam;
	public MapNav Map;
	public bool GridDisplayed;
	public LayerMask TilesLayer;
	public TileNode CurrentTileNode;
	public Transform TileSelector;
	public Transform TileHighlighter;
	public	bool MapMode;
	private GameObject _followTarget;
	public bool HasSelectorMoved = false;
	
	public bool MouseSelectTile = true;
	public bool SelectionByTile = true;
	public float SelectorSpeed = 100f;
	public float SelectorSpeedFastScalar = 5f;
	
	public SelectorManager TheTileSelectorManager { get; set; }
	
	Quaternion LastCameraPose = Quaternion.identity;
	
	private bool colliderEnabled = false;
	
	private float fastSelectorModifier = 1f;
	
	private SelectorManager TheSelector;
	
	public GameObject FollowTarget {
		get { return _followTarget; }
		set { 
			
			// A new follow target clears HasSelectorMoved, so the selector counts as unmoved until
			// axis input arrives.
			_followTarget = value;
			HasSelectorMoved = false;
		
		}
	}
	void Awake(){
		Singleton = this;
		
		// Falls back to the scene object named Main Camera.
		if (RayCam == null) {
			RayCam = GameObject.Find("Main Camera").GetComponent(typeof(Camera)) as Camera;
		}
		
		if (Map == null) {
			Debug.LogWarning("The 'map' property was not set, attempting to find a MapNav in the scene.");
			Map = GameObject.FindObjectOfType(typeof(MapNav)) as MapNav;
			// Without a map, Awake stops here, so colliders are not enabled and
			// TheTileSelectorManager stays unset.
			if (Map == null) return;
		}
				
		EnableTileColliders(true);
		
		// Tiles start hidden; the G key shows or hides them later.
		for (int i = 0; i < Map.nodesCache.Length; i++) {
			if (Map.nodesCache[i] == null) continue;
			(Map.nodesCache[i].GetComponent(typeof(TileNode)) as TileNode).Show(false);
		}
		
		TheTileSelectorManager = (TileSelector.GetComponent(typeof(SelectorManager)) as SelectorManager);
	}
	
	public void EnableTileColliders(bool flag){ //must not remove any collider
		// The flag is cached, so a repeated call with the same value skips the loop. Enabled
		// colliders are also made triggers.
		if (colliderEnabled == flag) return; 
		colliderEnabled = flag;
		
		if (Map == null) return;
		for (int i = 0; i < Map.nodesCache.Length; i++){
			if (Map.nodesCache[i] == null) continue;
			Map.nodesCache[i].collider.enabled = flag;
			Map.nodesCache[i].collider.isTrigger = flag;
		}
	}

	// Use this for initialization
	void Start () {
		// Update overwrites SelectorSpeed on every frame from MapMode (300 or 60).
		SelectorSpeed = 60;
		if(GameUtil.IsServer())
			enabled = false;
	}
	
	// Update is called once per frame
	void Update () {			
		// With no army in control, the highlighter is hidden and no input is read.
		if (ClientManager.Singleton.ArmyInControl == null) {
			if (TileHighlighter.gameObject.activeSelf)
				TileHighlighter.gameObject.SetActive(false);
			return;
		}
		
		if(Input.GetKeyDown(KeyCode.G))
		{
			GridDisplayed = !GridDisplayed;
			for (int i = 0; i < Map.nodesCache.Length; i++){
				if (Map.nodesCache[i] == null) continue;
				(Map.nodesCache[i].GetComponent(typeof(TileNode)) as TileNode).Show(GridDisplayed);
			}
		}
		
		if (Input.GetKeyDown(KeyCode.M)) {
			(TileSelector.GetComponent(typeof(SelectorManager)) as SelectorManager).TileEntered = null;
            MouseSelectTile = !MouseSelectTile;
        }
        
		if (Input.GetKeyDown(KeyCode.N)) {
			// The highlighter is shown only while selection by tile is on.
			SelectionByTile = !SelectionByTile;
			TileHighlighter.gameObject.SetActive(SelectionByTile);
		}
		
		if(MouseSelectTile)
			SelectTileByMouse();
		else
			SelectTileByAxis();
		
		if (CurrentTileNode != null) {
			Vector3 pos = CurrentTileNode.transform.position;
			pos.y += 10f;
			TileHighlighter.position = pos;
		}
		
		if (MapMode) {
			SelectorSpeed = 300;
		} else {
			SelectorSpeed = 60;
		}
	}
		
	public void SelectTileByAxis(){
		EnableTileColliders(true);
	
		if (TheSelector == null) {
			TheSelector = (TileSelector.GetComponent(typeof(SelectorManager)) as SelectorManager);
		}
			
		// In axis mode the current tile comes from the selector's trigger: the tile it last
		// entered is taken once and then cleared.
		if (TheSelector.TileEntered != null) {
            CurrentTileNode = TheSelector.TileEntered;
            TheSelector.TileEntered = null;
		}
		
		if (RayCamTransform == null) {
			RayCamTransform = RayCam.transform;
		}
		
		// The selector's yaw is matched to the camera only when the camera rotation changes, so
		// axis input moves relative to the view.
		if (LastCameraPose != RayCamTransform.rotation) {
			LastCameraPose = RayCamTransform.rotation;
			TileSelector.eulerAngles = new Vector3(0, RayCamTransform.eulerAngles.y, 0);
		}
         
		if (!TheSelector.TargetingMode) {
			if(CommandManager.Singleton.GetCommandDown("Center on Selected Formation")){
				HasSelectorMoved = true;
				if(ClientManager.Singleton.FormationInControl != null){
					TileSelector.position = ClientManager.Singleton.FormationInControl.GetPosition();
				}else{				
					TileSelector.position =  ClientManager.Singleton.TeamInControl.gameObject.transform.position;
				}
			}else{ 	
                // Movement is skipped outside play, when in-game control is off, or while a card
                // is in use without targeting; && binds tighter than ||.
                if(GameUtil.TheGameStatus != GameStatus.PLAYING || !GameUtil.IsInGameControlAvailable || CardHandTray.Singleton.IsUsingCard && !CardHandTray.Singleton.IsTargeting) {
					return;
				}
				float h = Input.GetAxis("Horizontal");
				float v = Input.GetAxis("Vertical");
				
				// The fast scalar is set on the press frame and kept until the command is released,
				// when the modifier returns to 1.
				if(CommandManager.Singleton.GetCommandDown("Fast Selector Mode") ){
					fastSelectorModifier = SelectorSpeedFastScalar;
				}else if(CommandManager.Singleton.GetCommandUp("Fast Selector Mode") ){
					fastSelectorModifier = 1;
				}
	
				// MouseOrbitCS is told each frame whether the selector is being moved.
				if(h != 0 || v != 0){
					HasSelectorMoved = true;
					MouseOrbitCS.Singleton.IsMovingSelector = true;
				}else{
					MouseOrbitCS.Singleton.IsMovingSelector = false;
				}
				
				if(HasSelectorMoved)
				{
					if(!MouseOrbitCS.Singleton.IsMovingSelector){
						
					}else if(TopDownCamera.UseTopDown){
						// The top-down view moves along the camera's right and forward vectors
						// scaled by the fast modifier. The other view translates in the selector's
						// own yaw-aligned space without that modifier.
						TileSelector.position += Camera.main.transform.right * h * SelectorSpeed * fastSelectorModifier * Time.deltaTime+ 
												Camera.main.transform.forward * v * SelectorSpeed * fastSelectorModifier * Time.deltaTime;
					}
					else{
						TileSelector.Translate(new Vector3(h * SelectorSpeed * Time.deltaTime, 0, v * SelectorSpeed * Time.deltaTime));
							
					}
				}
				
				// When a boundary exists, the selector is snapped to it after each frame's
				// movement.
				if(SelectorBoundary.Singleton != null)
					SelectorBoundary.Singleton.SnapSelector(TileSelector.gameObject);
			
			}
			
		}
			
    }
	
	public void SelectTileByMouse(){
		EnableTileColliders(true);
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit rayCastHit;
			// The ray is limited to 500 units and the tile layer; a miss leaves CurrentTileNode
			// unchanged.
			if(Physics.Raycast(ray.origin, ray.direction, out rayCastHit, 500, (int)TilesLayer))
			{
				TileNode node = rayCastHit.collider.GetComponent(typeof(TileNode)) as TileNode;
				if (node == null) Debug.Log("node == null");
				CurrentTileNode = node;
			}
	
	}	
	
	/// <summary>
	/// Returns a tile GameObject given its id
	/// </summary>
	/// <param name="id">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <returns>
	/// A <see cref="GameObject"/>
	/// </returns>
	public GameObject GetTileById(int id){
		// Linear search over the node cache that compares each TileNode's idx; when nothing
		// matches, it logs and returns null.
		for (int i = 0; i < Map.nodesCache.Length; i++)
		{
			GameObject gObject = Map.nodesCache[i];
			if (gObject == null) continue;
			if ((gObject.GetComponent(typeof(TileNode)) as TileNode).idx == id)
				return gObject;
		}
		Debug.Log("Tile id not found");
		return null;
	}
	
	public void BindSelectorToBase(float distance)
	{
		// Binds the camera to the controlled team's id in either top-down or third-person mode,
		// following TopDownCamera.UseTopDown.
		if(TopDownCamera.UseTopDown)
		{
			ClientCameraUI.Singleton.SetTopDownCamera(ClientManager.Singleton.TeamInControl.TeamNetId);
		}
		else
		{
			ClientCameraUI.Singleton.SetThirdPersonCamera(ClientManager.Singleton.TeamInControl.TeamNetId);
		}		
	}
	
	public void RemoveSelectorBind()
	{
	}
	
	internal Camera GetMapCamera ()
	{
		// The camera is found by object name once and then cached. If the object is missing, null
		// is returned and the lookup is repeated on the next call.
		if(_mapCamera != null)
		{
			return _mapCamera;
		}
		GameObject go = GameObject.Find("Map Camera Reference");
		if(go == null) 
		{
			return null;
		}
		Camera mapCam = go.GetComponent<Camera>();
		_mapCamera = mapCam;
		return mapCam;
	}
	
	private Camera _mapCamera;
	
	internal void ShowMap(bool p){
		
		Camera _camera = GridManager.Singleton.RayCam;
			MapCameraToggle mct = _camera.GetComponent<MapCameraToggle>();
			// Toggles only when the current map mode differs from the requested one, so asking for
			// the current mode changes nothing.
			if(mct.MapCamera != p){
				mct.ToggleCameraMode();
			}
	}
	
	private Transform RayCamTransform;
}
