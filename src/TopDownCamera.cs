/*
 * Client-side follow camera that keeps a look-at object on the ground and sits at the offset given
 * by the current settings entry. Once a client game runs with a controlled army, Update first
 * places the camera over that army. Each frame after that, the look-at object follows the tile
 * selector, or edge-scrolls when TrackSelector is off, taking its height from the NavMesh while
 * the camera eases toward look-at plus offset. Centering and the zoom toggle work on the same
 * look-at object and settings index, and a shake adds a timed wobble on top.
 */
using UnityEngine;
using System;

public class TopDownCamera : MonoBehaviour {
    // Static
    public static bool UseTopDown = true;
    public static bool TrackSelector = true;
    private static TopDownCamera _instance;
    public static TopDownCamera Singleton {
        get { return _instance; }
    }
    public bool ZoomedIn {
        get;
        set;
    }
    public GameObject TargetObject;
    Vector3 _lookatPoint;
    bool initFlag;
    bool enableFlag; 

    private float oldTrackerY;
    private float oldTargetY;
    NavMeshHit hit;
    public float CameraYRotation;

    [System.Serializable]
    public class CameraSettings {
        public float FOV;
        public float OffsetDistance;
        public Vector3 CameraOffset;

        public CameraSettings(Vector3 offset, float fov = 60, float zoom = 40) {
            FOV = fov;
            OffsetDistance = zoom;
            CameraOffset = offset;
        }
    }
    private enum CamSettingType {
        Default,
        Zoomed,
        Isometric,
    }

    const int camCount = 3;
    [SerializeField]
    int camToggleIndex = 1;
    /// <summary>
    /// Must hold camCount non-null entries. The offset is read from the entry at camToggleIndex on
    /// each use, so changing the index moves the camera on the next Update.
    /// </summary>
    public CameraSettings[] cameraSettings = new CameraSettings[camCount];
    [RangeAttribute(0.0001F, float.MaxValue)]
    public float chaseSpeed = 5f;

    #region Camera Shake
    [SerializeField]
    bool shaking = false;
    [SerializeField]
    private float magnitude = 5f;
    [SerializeField]
    private float frequency = 5f;
    [SerializeField]
    private float shakeTime = 1.7f;
    private float cTimer;
    [SerializeField]
    private AnimationCurve curve;
    #endregion

    #region MainCamera Awake
    void Awake() {
        _instance = this;
        _zoomInputConstraint = new ControllerConstraint();
        ZoomedIn = false;
        // Child cameras other than this one get a far clip of 100 and are disabled on a server.
        var cams = GetComponentsInChildren(typeof(Camera));
        foreach (var component in cams) {
            var cam = component as Camera;
            if(cam != this.camera) {
                cam.farClipPlane = 100;
                if (GameUtil.IsServer()) {
                    cam.enabled = false;
                    Debug.LogError("Disable map camera for server");
                } else {
                    Debug.LogError("debug: set child camera's far distance to be less than 100.");
                }
            }
        }
        // An AudioListener and AudioSource are added if missing; TheSelectionAS is only set when
        // this Awake adds the source.
        AudioListener al = this.GetComponent<AudioListener>();
        if (al == null) {
            al = this.gameObject.AddComponent<AudioListener>();
        }
        AudioSource au = this.GetComponent<AudioSource>();
        if (au == null) {
            au = this.gameObject.AddComponent<AudioSource>();
            TheSelectionAS = au;
        }
    }
    #endregion 
    void OnEnable() {
        enableFlag = true;
    }

    void Start() {
		ZoomedIn = false;
        _instance = this;
    }



    void Initialize () {
        // Runs every frame until the look-at object exists and initialisation has completed.
        if (initFlag && TargetObject != null) {
            return;
        }
        if (GameUtil.IsClient() && GameUtil.TheGameStatus == GameStatus.Running && ClientManager.Singleton != null && ClientManager.Singleton.ArmyInControl != null) {
            CameraSettings curSetting = cameraSettings[camToggleIndex];
            // Normalising and then scaling makes OffsetDistance the exact camera distance: offset
            // (0, 1, -1) at distance 40 gives about (0, 28.3, -28.3). The camera then looks back
            // along the negated offset at the army.
            Vector3 camOffset = curSetting.CameraOffset.normalized * curSetting.OffsetDistance;
            GameObject armyObject = ClientManager.Singleton.ArmyInControl.TheConfig.TeamGameObject;
            Vector3 point = armyObject.transform.position + camOffset;
            transform.position = point;
            transform.rotation = Quaternion.LookRotation(-camOffset);
            
            Transform parent = base.gameObject.transform.parent;
            if (TargetObject == null) {
                TargetObject = new GameObject("Topdown Camera Lookat");
            }
            // The look-at object is parented to the camera's parent, not the camera, so the
            // camera's own movement does not drag it.
            TargetObject.transform.parent = parent;
            TargetObject.transform.position = armyObject.transform.position;
            TargetObject.AddComponent<HideItemBetweenCameraObject>();
            initFlag = true;
        }
    }

    ControllerConstraint _zoomInputConstraint;
    void CameraDistanceAdjustmentInput() {
        // The constraint allows one toggle per input delay, so holding the pad does not cycle
        // every frame.
        if(!_zoomInputConstraint.SelectionAllowed || (FormationPortraitHUDAgentManager.Singleton != null && FormationPortraitHUDAgentManager.Singleton.UnitSelectionActive)) {
            return;
        }
        if (Input.GetAxis("DpadY") > 0 || Input.GetKeyDown(KeyCode.H)) {
            // The index cycles 1, 2, 0, 1. Only the field of view changes here, and the new offset
            // takes effect through Update.
            camToggleIndex++;
            if (camToggleIndex >= camCount) {
                camToggleIndex = 0;
            }
            Camera topDownCam = GetComponent<Camera>();

            if (topDownCam != null) {
                topDownCam.fieldOfView = cameraSettings[camToggleIndex].FOV;
            }
            _zoomInputConstraint.SetNextSelectionTime();
        }
    }

    void FocusOnSelected() {
        if(CommandManager.Singleton.GetCommandDown("Center on Selected Formation")) {
            Formation toFocus = ClientManager.Singleton.FormationInControl;
            Vector3 goal;
            // A missing or dead formation falls back to the controlled army's team object.
            if (toFocus == null || toFocus.IsDead) {
                //If the gameobject is null, return.
                if (ClientManager.Singleton.ArmyInControl.TheTeam.gameObject != null) {
                    goal = ClientManager.Singleton.ArmyInControl.TheTeam.gameObject.transform.position;
                }
                else {
                    return;
                }
            }
            else {
                goal = toFocus.GetPosition();
            }
            CenterOnPosition(goal);
            // With TrackSelector on, Update snaps the look-at object to the selector. The selector
            // is therefore moved to the goal on x and z, keeping its height, or the next frame
            // would pull the view back.
            if (TrackSelector) {
                // update tile selector position too
                Transform toSelect = GridManager.Singleton.TileSelector;
                // need to translate only on x and z axis
                Vector3 newToSelectPos = goal;
                newToSelectPos.y = toSelect.position.y;
                toSelect.position = newToSelectPos;
            }
        }
    }
    public Vector3 GetCameraTargetPosition() {
        return TargetObject.transform.position;
    }
    public void CenterOnPosition(Vector3 newLookat) {
        Vector3 oldLookat = newLookat;

        if (Terrain.activeTerrain != null) {
            // SampleHeight is relative to the terrain, so the terrain's world y is added to get a
            // world height.
            float terrainY = Terrain.activeTerrain.SampleHeight(newLookat);
            oldLookat.y = terrainY + Terrain.activeTerrain.GetPosition().y;
        }
        if (TargetObject != null) {
            TargetObject.transform.position = oldLookat;
        }
        
        CameraSettings curSetting = cameraSettings[camToggleIndex];
        Vector3 oldOffset = curSetting.CameraOffset.normalized * curSetting.OffsetDistance;
        Vector3 updatedPoint = oldLookat + oldOffset;
        // The camera is placed at once, with no easing, at the new look-at point plus the current
        // offset.
        this.transform.position = updatedPoint;
        this.transform.rotation = Quaternion.LookRotation(-oldOffset);
    }



    #region Camera Shake functions
    public void Shake() {
        // A call during a running shake does not restart its timer.
        if(!shaking) {
            shaking = true;
        }
    }
    void UpdateShake() {
        if(shaking) {
            if (cTimer < shakeTime) {
                cTimer += Time.deltaTime;
                Vector3 pos = this.transform.position;
                Vector3 eyeUp = this.transform.up;
                // The wobble moves along the camera's up axis by curve(t / shakeTime) × cos(t ×
                // frequency) × magnitude. Because it runs after the easing, the next frame's Lerp
                // starts from the shaken position.
                pos += eyeUp * curve.Evaluate(cTimer / shakeTime) * (Mathf.Cos(cTimer * frequency) * magnitude);
                this.transform.position = pos;
            }
            else {
                shaking = false;
                cTimer = 0;
            }
        }
    }
    #endregion


    #region Audio Listener Variables
    public static AudioSource TheSelectionAS;
    #endregion
    void Update () {
        if (GameUtil.IsServer()) return;

        Initialize();
        if (TargetObject == null) {
            return;
        }

        if (Input.GetKeyDown(KeyCode.LeftControl)) {
            Shake();
        }

        FocusOnSelected();
        Transform trackerGO = GridManager.Singleton.TileSelector;
        Vector3 trackerPoint = trackerGO.position;

        // NavMesh heights are sampled within 100 units on the creep, platform and walkable layers;
        // a miss reuses last frame's height.
        if(NavMesh.SamplePosition(trackerGO.position, out hit, 100f, GameUtil.GetNavigationLayerMask(NavigationLayerEnum.Creep | NavigationLayerEnum.Platform | NavigationLayerEnum.Walkable))) {
            trackerPoint.y = hit.position.y;
        } else {
            trackerPoint.y = oldTrackerY;
        }

        float goToY = 0f;
        if (NavMesh.SamplePosition(TargetObject.transform.position, out hit, 100f, GameUtil.GetNavigationLayerMask(NavigationLayerEnum.Creep | NavigationLayerEnum.Platform | NavigationLayerEnum.Walkable))) {
            goToY = hit.position.y;
        } else {
            goToY = oldTargetY;
        }

        // In edge scrolling, a selector within 10% of a viewport edge pushes the look-at object
        // along world x or z: viewport (0.95, 0.5) gives direction (1, 0, 0). Normalising keeps
        // the diagonal speed equal to SelectorSpeed.
        if(!TrackSelector) {
            Vector3 dir = Vector2.zero;

            Vector3 viewPoint = Camera.main.WorldToViewportPoint(trackerPoint);
            if (viewPoint.x < 0.1f) {
                dir.x = -1;
            }
            else if (viewPoint.x > 0.9f) {
                dir.x = 1;
            }
            if (viewPoint.y > 0.9f) {
                dir.z = 1;
            }
            else if (viewPoint.y < 0.1f) {
                dir.z = -1;
            }
            TargetObject.transform.position += dir.normalized * GridManager.Singleton.SelectorSpeed * Time.deltaTime;
            Vector3 newPos = TargetObject.transform.position;
            newPos.y = goToY;
            TargetObject.transform.position = newPos;
        }
		else {
            TargetObject.transform.position = new Vector3(trackerGO.position.x, goToY, trackerGO.position.z);
        }

        CameraSettings curSetting = cameraSettings[camToggleIndex];
        Vector3 oldOffset = curSetting.CameraOffset.normalized * curSetting.OffsetDistance;
        Vector3 updatedPoint = TargetObject.transform.position + oldOffset;
        // when enable, instant move, otherwise, take times to move.
        if(enableFlag) {
            this.transform.position = updatedPoint;
            enableFlag = false;
        } else {
            this.transform.position = Vector3.Lerp(this.transform.position, updatedPoint, Time.deltaTime * chaseSpeed);
        }
        // Slerping the rotations as quaternions takes the short arc even when an angle wraps past
        // 360.
        this.transform.rotation = Quaternion.Slerp(this.transform.rotation, Quaternion.LookRotation(-oldOffset), Time.deltaTime * chaseSpeed);

        UpdateShake();

        // Saved heights serve as fallbacks when the next frame's NavMesh samples miss.
        oldTrackerY = trackerPoint.y;
        oldTargetY = goToY;
    }
}
