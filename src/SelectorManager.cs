/*
 * A singleton client-side cursor that follows the terrain height and routes target requests to a
 * selection agent. RequestTarget picks the rift agent for the two rift-spawning targeting types
 * and the formation agent otherwise. While an agent is active, Update runs it and snaps the cursor
 * onto the chosen formation, and ExitTargetingMode clears the agent. SelectionBox selects the
 * controlled army's formations with a drag box on Triangle or space, with a nearest-formation
 * fallback, and UpdateUI draws the box through GameUtil's GUI event. LateUpdate keeps the cursor
 * on the terrain surface, and none of this runs on the server.
 */
using UnityEngine;
using System.Collections.Generic;
public class SelectorManager : MonoBehaviour {
    private static SelectorManager _instance;
    public static SelectorManager Singleton {
        get {
            return _instance; }
    }

    public TileNode TileEntered; 
    public ControllerConstraint _controller { get; set; }
    private ControllerConstraint _targetUpdateRate { get; set; }

    private SelectionAgent CurrentSelectionAgent { get; set; }
    private FormationSelectionAgent TheFormationSelection { get; set; }
    public RiftSelectionAgent TheRiftSelection { get; set; }

    public bool TargetingMode {
        get { return CurrentSelectionAgent != null; }
    }

	// Use this for initialization
	void Awake () {
        // The instance is set in Awake, so other scripts can reach it from Start onward. A later
        // instance would replace it.
        _instance = this;

        // Both agents share the one-second _targetUpdateRate constraint, while the public
        // _controller uses a 0.4-second input delay.
        _controller = new ControllerConstraint ();
        _controller.SetInputDelay (0.4f);
        _targetUpdateRate = new ControllerConstraint ();
        _targetUpdateRate.SetInputDelay (1f);
        TheFormationSelection = new FormationSelectionAgent (this, _targetUpdateRate);
        TheRiftSelection = new RiftSelectionAgent (this, _targetUpdateRate);

        _transform = gameObject.transform;
        // A child named "Map Icon" is required; without it FindChild returns null and Awake
        // throws.
        _mapIcon = _transform.FindChild ("Map Icon").gameObject;
        // hideMapIcon is true from its initializer, so the icon starts hidden.
        if (hideMapIcon) {
            _mapIcon.SetActive (false);
        }
        GameUtil.OnGUIEvent += UpdateUI;
        TargetingManager.Singleton.SetUnitSelector (this);
    }

    public Formation SelectedTargetFormation {
        get { return TheFormationSelection.SelectedTarget; }
    }

    /// <summary>
    /// -Vector3.one means no drag is in progress, and UpdateUI draws only when _startClickWorld
    /// differs from it.
    /// </summary>
    public Vector3 _startClickWorld = -Vector3.one;
    public Vector3 _startClickScreen = -Vector3.one;
    /// <summary>
    /// Selection is static, so it is shared across instances. It is kept normalised to a
    /// non-negative width and height.
    /// </summary>
    public static Rect Selection = new Rect (0, 0, 0, 0);
    public Texture2D SelectionBoxTex;

    public Transform RaycastOrigin;
    public LayerMask FormationLayer;
    public Camera MainCam;
    public Transform _transform { get; set; }
    private Vector3 _viewPortPos;
    private GameObject _mapIcon;

	void Update () {
        if (GameUtil.IsServer ()) {
            return;
        }
        if (CurrentSelectionAgent != null) {
            CurrentSelectionAgent.Update ();
            // The snap uses the formation agent's target, even while the rift agent is the current
            // agent.
            if (TheFormationSelection.SelectedTarget != null) {
                _transform.position = TheFormationSelection.SelectedTarget.GetPosition ();
            }
        }
    }

    public bool IsInScreen(Vector3 pos) {
        Vector3 test = MainCam.WorldToViewportPoint (pos);
        // Viewport coordinates run from 0 to 1 across the screen, and z > 0 rejects points behind
        // the camera. Points exactly on an edge count as off-screen.
        if ((test.z > 0) && (test.x > 0) && (test.x < 1) && (test.y > 0) && (test.y < 1)) {
            return true;
        }
        else {
            return false;
        }
    }
    private void SelectionBox() {
        // The cursor's screen position is the moving corner of the box.
        _viewPortPos = MainCam.WorldToScreenPoint(_transform.position);
        if (ClientManager.Singleton == null) {
            return;
        }

        // Box selection is suspended while the portrait HUD's unit selection is open.
        if ((FormationPortraitHUDAgentManager.Singleton != null) && 
            (FormationPortraitHUDAgentManager.Singleton.UnitSelectionActive)) {
            return; 
        }

        // The anchor is stored in world space, so the box's fixed corner follows it if the camera
        // moves during the drag.
        if (Input.GetButtonDown("Triangle") || Input.GetKeyDown("space")) {
            _startClickWorld = _transform.position;
        }
        else if (Input.GetButtonUp("Triangle") || Input.GetKeyUp("space")) {
            List<Formation> list = ClientManager.Singleton.ArmyInControl.UnitFormations;
            bool foundFormation =false;
            for (int i = 0; i < list.Count; ++i) {
                Vector3 pos = MainCam.WorldToScreenPoint (list [i].GetPosition ());
                // Screen points have y growing upward, while GUI rects have y growing downward, so
                // y is flipped to match Selection.
                pos.y = InvertY (pos.y);
                if (Selection.Contains (pos)) {
                    // The first formation found inside the box clears the control list, becomes
                    // FormationInControl, plays the select sound and moves the camera. Every
                    // contained formation, including the first, is then added to the control list.
                    if (foundFormation == false) {
                        ClientManager.Singleton.ClearFormationInControlList ();
                        FormationPropertyConfigurator configurator = FormationConfiguratorManager.Singleton.GetConfigurator (list [i].gameObject);
                        ClientManager.Singleton.FormationInControl = configurator.TheFormation;
                        GlobalSoundManager.PlayUnitSound (configurator, UnitSoundEnum.SelectUnit);
                        if (TopDownCamera.UseTopDown) {
                            ClientCameraUI.Singleton.SetTopDownCamera (configurator.TheFormation.NetId);
                        }
                        else {
                            ClientCameraUI.Singleton.SetThirdPersonCamera (configurator.TheFormation.NetId);
                        }
                        foundFormation = true;
                    }
                    ClientManager.Singleton.AddFormationInControl (list [i]);
                }
            }
            // When the box holds nothing, the nearest formation is chosen by its spawner
            // transform, within a squared distance of 50, which is about 7.07 units.
            if (!foundFormation) {
                //Might be small units, hard to click... find something close
                float closestDis = 999999;
                int closestIndex = 0;
                float tempDis;
                bool closeEnough = false;
                const float MIN_DIS = 50;
                for (int i = 0; i < list.Count; ++i) {
                    tempDis = Vector3.SqrMagnitude (_transform.position - list [i].TheClientMemSpawner.CachedTransform.position);

                    // The strict comparison keeps the earlier index when two distances tie.
                    if (tempDis <= MIN_DIS && (tempDis< closestDis)) {
                        closeEnough = true;
                        closestDis = tempDis;
                        closestIndex = i;
                    }
                }
                if (closeEnough) {
                    // The control list is cleared before the army check, so if that check fails
                    // nothing is left in control.
                    ClientManager.Singleton.ClearFormationInControlList ();
                    FormationPropertyConfigurator configurator = FormationConfiguratorManager.Singleton.GetConfigurator (list [closestIndex].gameObject);
                    if (configurator.TheFormation.TheArmy == ClientManager.Singleton.ArmyInControl) {
                        ClientManager.Singleton.AddFormationInControl (configurator.TheFormation);
                        if (TopDownCamera.UseTopDown) {
                            ClientCameraUI.Singleton.SetTopDownCamera (configurator.TheFormation.NetId);
                        }
                        else {
                            ClientCameraUI.Singleton.SetThirdPersonCamera (configurator.TheFormation.NetId);
                        }
                    }
                }
            }

            // Resetting the anchor stops UpdateUI from drawing the box.
            _startClickWorld = -Vector3.one;
        }
        if (Input.GetButton("Triangle") || Input.GetKey("space")) {
            _startClickScreen = MainCam.WorldToScreenPoint (_startClickWorld);
            // Example: an anchor at screen (100,200) and a cursor at (50,300) on a 600-pixel-high
            // screen give x 100, y 400, width -50 and height -100. After normalising, the box is
            // at x 50, y 300 with width 50 and height 100.
            Selection = new Rect(_startClickScreen.x, InvertY(_startClickScreen.y),
                _viewPortPos.x - _startClickScreen.x, InvertY(_viewPortPos.y) - InvertY(_startClickScreen.y));
            if (Selection.width < 0) {
                Selection.x += Selection.width;
                Selection.width = -Selection.width;
            }

            if (Selection.height < 0) {
                Selection.y += Selection.height;
                Selection.height = -Selection.height;
            }
        }
    }

    void UpdateUI() {
        if (_startClickWorld != -Vector3.one) {
            GUI.color = new Color (1, 1, 1, 0.5f);
            GUI.DrawTexture(Selection, SelectionBoxTex);
        }
    }
    public static float InvertY(float y) {
        // Converts between screen space, with its origin at the bottom left, and GUI space, with
        // its origin at the top left.
        return Screen.height - y;
    }
    public void RequestTarget(Targeting targetingType) {
        // The agent is assigned before its RequestTarget runs, so TargetingMode already reads true
        // during that call.
        if (targetingType == Targeting.TARGET_FORT_SPAWNING_CAPTUREPOINT || targetingType == Targeting.TARGET_FORMATION_SPAWNING_RIFT) {
            CurrentSelectionAgent = TheRiftSelection;
        }
        else {
            CurrentSelectionAgent = TheFormationSelection;
        }
        CurrentSelectionAgent.RequestTarget (targetingType);
    }

    public void ExitTargetingMode() {
        CurrentSelectionAgent = null;
        // ArmyInControl must be non-null here; leaving targeting mode re-enables unit rotation for
        // that army.
        ClientManager.Singleton.ArmyInControl.TheClientLogic.IsUnitRotationEnabled = true;
        // While hideMapIcon is true, the icon stays hidden.
        if (!hideMapIcon && !_mapIcon.activeSelf) {
            _mapIcon.SetActive (true);
        }
    }

    private void OnTriggerEnter(Collider other) {
    }

    void LateUpdate() {
        if (GameUtil.IsServer ()) {
            return;
        }
        if (Terrain.activeTerrain == null) {
            return;
        }
        Vector3 p = _transform.position;

        // The height sample is skipped when the cursor has not moved since the last frame.
        if (LastPos == p) {
            return;
        }
        LastPos = p;
        // SampleHeight is relative to the terrain, so the terrain's own y is added to get the
        // world height.
        if (Terrain.activeTerrain != null)
            p.y = Terrain.activeTerrain.SampleHeight (p) + Terrain.activeTerrain.transform.position.y;
        else {
            Debug.LogError ("FIXME: shot ray/ask nav mesh to get the position");
        }
        _transform.position = p;
    }
    private Vector3 LastPos;

    internal void RegisterRift(IRift rift) {
        TheRiftSelection.RegisterRift (rift);
    }

    internal Vector3 GetRiftSpawningPos() {
        // The rift agent must have a selected rift before this is called.
        return TheRiftSelection.TheSelectedRift.GetRiftPosition ();
    }

    internal void OnDisconnectFromServer() {
        // Disabling the component stops its Update and LateUpdate calls.
        enabled = false;
    }

    private bool hideMapIcon = true;
    public GameObject GetMapIcon() {
        return _mapIcon;
    }
}
