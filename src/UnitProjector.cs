/*
 * Adds a ground selection marker and a blob shadow under a unit on clients; on the server the
 * object is deactivated in Awake. Awake spawns both projector prefabs as children at fixed heights
 * and gives them their orthographic sizes. The first instance also builds a static table of tinted
 * copies of its projector material, one per selection state, which all later instances share.
 * SetProjState turns the marker on and swaps in the material for the requested state.
 */
using System.Collections.Generic;

using UnityEngine;

public class UnitProjector : MonoBehaviour {
    
    private const string unitProjectorPrefabPath = "ClientSide/UI/UnitProjector/UnitProjector";
    
    private const string _shadowProjectorPrefabPath = "ClientSide/UI/UnitProjector/Blob Shadow Projector";
    /// <summary>
    /// The shadow projector sits at 8 units above the unit, higher than the selection projector's
    /// default 5.
    /// </summary>
    private const float _shadowProjectorHeight = 8f;
    
    public static Dictionary<UnitSelectionColor, Material> UnitSelectionToMaterial = new Dictionary<UnitSelectionColor, Material>();
    
    private GameObject projector;
    private Projector _theProjector;
    public float projectorHeight = 5f;
    public float orthograpicSize = 0.5f;
    
    private GameObject _shadowProjector;
    private Projector _theShadowProjector;
    public float ShadowOrthograpicSize = 1.0f;
    
    void Awake () {
        if(GameUtil.IsServer()) {
            gameObject.SetActive(false);
            return;
        }
        
        projector = GameUtil.CreateGameObjectByPrefabPath(unitProjectorPrefabPath);
        // Setting transform.parent keeps the world position, so the local height is assigned
        // separately just below.
        projector.transform.parent = this.gameObject.transform;
        _theProjector = projector.GetComponent<Projector>();
        if(projector != null) {
            projector.transform.localPosition = new Vector3(0,projectorHeight,0);
            if(_theProjector != null) {
                _theProjector.orthographicSize = orthograpicSize;
            }
        }
        
        // The table is static and filled only while it is empty, so each colour is a copy of the
        // first instance's projector material.
        if(UnitSelectionToMaterial.Count == 0) {
            CreateMaterialDictionary();
        }
        
        #region Shadow
        _shadowProjector = GameUtil.CreateGameObjectByPrefabPath(_shadowProjectorPrefabPath);
        _shadowProjector.transform.parent = this.gameObject.transform;
        _theShadowProjector = _shadowProjector.GetComponent<Projector>();
        // The shadow is set up only when its prefab has a Projector, and it is forced to
        // orthographic so its size is in world units.
        if(_theShadowProjector != null) {
            _shadowProjector.transform.localPosition = new Vector3(0f, _shadowProjectorHeight, 0f);
            _theShadowProjector.orthographic = true;
            _theShadowProjector.orthographicSize = ShadowOrthograpicSize;
        }
        #endregion
    }
    
    private void CreateMaterialDictionary() {
        // Each state gets its own material copy, tinted through _Color: SELECTED light red, OWNER
        // green, TEAMMATE pale cyan, ENEMY red, AVAILABLE_TARGET cyan.
        Material selectionOrange = new Material(_theProjector.material);
        selectionOrange.SetColor("_Color", new Color(1, 0.5f, 0.5f, 1));
        UnitSelectionToMaterial.Add(UnitSelectionColor.SELECTED, selectionOrange);
        
        Material selectionGreen = new Material(_theProjector.material);
        selectionGreen.SetColor("_Color", new Color(0, 1, 0, 1));
        UnitSelectionToMaterial.Add(UnitSelectionColor.OWNER, selectionGreen);
        
        Material selectionBlue = new Material(_theProjector.material);
        selectionBlue.SetColor("_Color", new Color(0.2353f, 1f, 1f, 1));
        UnitSelectionToMaterial.Add(UnitSelectionColor.TEAMMATE, selectionBlue);
        
        Material selectionRed = new Material(_theProjector.material);
        selectionRed.SetColor("_Color", new Color(1, 0, 0, 1));
        UnitSelectionToMaterial.Add(UnitSelectionColor.ENEMY, selectionRed);
        
        Material selectionAvail = new Material(_theProjector.material);
        selectionAvail.SetColor("_Color", new Color(0, 1, 1, 1));
        UnitSelectionToMaterial.Add(UnitSelectionColor.AVAILABLE_TARGET, selectionAvail);
    }
    
    public void SetProjState(UnitSelectionColor state) {
        // A state with no material, such as NONE, is ignored: the projector keeps its current
        // material and active state.
        if(UnitSelectionToMaterial.ContainsKey(state)) {
            if(!projector.activeSelf) {
                projector.SetActive(true);
            }
            _theProjector.material = UnitSelectionToMaterial[state];
        }
    }
    
}
