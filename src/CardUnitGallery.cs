/*
 * Shows one actor model at a time in a gallery view. DisplayModel turns the actor enum into a
 * prefab name, swapping in any configured replacement name, and loads it from the gallery resource
 * folder. Each loaded instance is moved to the TroopUnit layer, parented under UnitsMapRoot and
 * cached per actor, so a later request reuses it. The previous model is hidden before a different
 * one is shown, and the whole gallery turns itself off once the game is done.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class CardUnitGallery : MonoBehaviour {
    public static CardUnitGallery Singleton;
    
    public GameObject UnitsMapRoot;
    Dictionary<ActorEnum, GameObject> unitsMap = new Dictionary<ActorEnum, GameObject>();
    
    string PathForResource = "ClientSide/GalleryPrefab/";
    
    public Camera unitCamera;
    
    GameObject CurrentUnit;
    
    int unitLayer;
    
    bool recalculateUnitCam = false;
    
    [Serializable]
    public class SpecialActorName {
        public string From;
        public string To;
    };
    public SpecialActorName[] specialActorName;
    
    void Awake() {
        Singleton = this;
        unitLayer = LayerMask.NameToLayer("TroopUnit");
    }
    
    ActorEnum _lastActor;
    
    public void DisplayModel(ActorEnum actor) {
        DisplayModelByPath(actor);
    }
    
    private void DisplayModelByPath(ActorEnum actor) {
        // Asking again for the actor already shown only re-activates it and resets its rotation.
        if(_lastActor == actor) {
            ShowOrHideCurrentModel(true);
            return;
        }
        _lastActor = actor;
        this.ShowOrHideCurrentModel(false);
        
        string actingName = System.Enum.GetName(typeof(ActorEnum), actor);
        // The enum name is used as the prefab file name unless specialActorName maps it to another
        // name.
        actingName = ConvertToSpecialUnitNameIfNeed(actingName);
        string prefabPath = PathForResource + actingName;
        
        // TryGetValue writes the cached instance straight into CurrentUnit, so the show call acts
        // on that actor's model.
        if(unitsMap.TryGetValue(actor, out CurrentUnit)) {
            this.ShowOrHideCurrentModel(true);
            return;
        }
        
        try {
            CurrentUnit = GameUtil.CreateGameObjectByPrefabPath(prefabPath);
        }
        catch(Exception) {
            UnityEngine.Debug.LogError("ExceptionThrown " + prefabPath);
            return;
        }
        this.ShowOrHideCurrentModel(true);
        // The layer is set on the whole hierarchy, not just the root, so every child mesh is on
        // the same layer.
        ChangeLayersRecursively(CurrentUnit.transform ,unitLayer);
        unitsMap.Add(actor, CurrentUnit);
        GameUtil.AssignChildParent(CurrentUnit, UnitsMapRoot);
    }
    
    private void ChangeLayersRecursively(Transform trans, int layer) {
        trans.gameObject.layer = layer;
        foreach(Transform child in trans)
            ChangeLayersRecursively(child, layer);
    }
    
    public void ShowOrHideCurrentModel(bool enabled) {
        if(CurrentUnit != null) {
            CurrentUnit.SetActive(enabled);
            if(enabled) {
                // Each time a model is shown it returns to the identity rotation.
                CurrentUnit.transform.rotation = Quaternion.identity;
            }
        }
    }
    
    public void Update() {
        if(GameUtil.TheGameStatus == GameStatus.GameDone) {
            gameObject.SetActive(false);
            return;
        }
    }
    
    public string ConvertToSpecialUnitNameIfNeed(string input) {
        // The first entry whose From equals the input wins; with no match the input comes back
        // unchanged.
        for (int i = 0; i < specialActorName.Length; i++) {
            if(specialActorName[i].From == input) {
                return specialActorName[i].To;
            }
        }
        
        return input;
        
    }
}
