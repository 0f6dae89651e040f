/*
 * Runs in the editor as well as in play and holds the camera rigidly at the target object's
 * position plus the current settings offset, with no easing, NavMesh sampling or shake. OnEnable
 * places and unparents the camera, and Update reapplies the offset every frame. CenterOnPosition
 * moves the target to a terrain-height point and the camera with it.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class TopDownCameraExternal : MonoBehaviour {

    [Serializable]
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
    GameObject TargetObject;
    [SerializeField]
    int camToggleIndex = 1;

    public CameraSettings[] cameraSettings = new CameraSettings[camCount];

    void Awake() {
    }
    void OnEnable() {
        // The camera is moved only when a target is set, but it is always turned to look along the
        // negated offset.
        CameraSettings curSetting = cameraSettings[camToggleIndex];
        Vector3 oldOffset = curSetting.CameraOffset.normalized * curSetting.OffsetDistance;
        Vector3 oldPoint = oldOffset;
        if (TargetObject != null) {
            this.transform.position = TargetObject.gameObject.transform.position + oldPoint;
        }
        
        this.transform.rotation = Quaternion.LookRotation(-oldOffset);
        // Unparenting keeps the camera from inheriting a parent's movement, since its world
        // position is set directly.
        this.transform.parent = null;
    }

    void FocusOnSelected() {
        // A dead or missing formation falls back to the controlled army's team object before
        // centering.
        if (CommandManager.Singleton.GetCommandDown("Center on Selected Formation")) {

			Formation toFocus = ClientManager.Singleton.FormationInControl;
            Vector3 goal;
            if (toFocus == null || toFocus.IsDead) {
                //If the gameobject is null, return.
                if (ClientManager.Singleton.ArmyInControl.TheTeam.gameObject != null)
                {
                    goal = ClientManager.Singleton.ArmyInControl.TheTeam.gameObject.transform.position;
                }
                else
                {
                    return;
                }
                
            }
            else
            {
                goal = toFocus.GetPosition();
            }
            CenterOnPosition(goal);
        }
    }

    public Vector3 GetCameraTargetPosition(){
        return TargetObject.transform.position;
    }

    public void CenterOnPosition(Vector3 newLookat) {
        Vector3 oldLookat = newLookat;
        if(Terrain.activeTerrain != null) {
            float terrainY = Terrain.activeTerrain.SampleHeight(newLookat);
            // Terrain height is sampled relative to the terrain, so the terrain's world y is
            // added.
            oldLookat.y = terrainY + Terrain.activeTerrain.GetPosition().y;
        }
        if(TargetObject != null) {
            TargetObject.transform.position = oldLookat;
        }
        
        CameraSettings curSetting = cameraSettings[camToggleIndex];
        Vector3 oldOffset = curSetting.CameraOffset.normalized * curSetting.OffsetDistance;
        Vector3 oldPoint = oldOffset;
        this.transform.position = oldLookat + oldPoint;
        this.transform.rotation = Quaternion.LookRotation(-oldOffset);
    }
    void Update () {
        // Without a target the camera stays put. With one, it is locked to target plus offset
        // every frame, so centering only holds because it also moves the target.
        if(TargetObject == null) {
            return;
        }
        CameraSettings curSetting = cameraSettings[camToggleIndex];
        Vector3 oldOffset = curSetting.CameraOffset.normalized * curSetting.OffsetDistance;
        Vector3 oldPoint = TargetObject.transform.position + oldOffset;
        this.transform.position = oldPoint;
        this.transform.rotation = Quaternion.LookRotation(-oldOffset);
    }
}
