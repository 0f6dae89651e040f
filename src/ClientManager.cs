/*
 * Holds the local client's control state as one shared instance: the controlled army and team, and
 * the list of selected formations. Each change to the list switches highlight, projector, portrait
 * and aura visuals. It builds spawn commands from the tile selector position and sends them over
 * the current network component. It also counts friendly formations inside each tall-grass terrain
 * ID, so fog of war is lifted by the first arrival and restored when the last one leaves. Connect
 * and disconnect callbacks are hooked up when the shared instance is built, and Reset clears the
 * state and several global caches between games.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ClientManager {
    private Formation _formationInControl;
    private Army _armyContrlled;
    private Team _teamControlled; //for developmemnt, we will assume there is only single team, and call back everytime serverconnectionid raised

    //Key: terrainID ; value: list of formations inside currently  
    public Dictionary<int, List<Formation>> TerrainToFormationsMap = new Dictionary<int, List<Formation>>();

    //Key: terrainID ; value: func to execute when no formation in this terrain
    public Dictionary<int, TerrainTriggerCallback> TerrainIDToHideFOWFunc = new Dictionary<int, TerrainTriggerCallback>();

    /// <summary>
    /// Time.frameCount of the latest add, remove or clear of the selection list, so callers can
    /// tell whether the selection changed in a given frame.
    /// </summary>
    public int FormationInControlChangeFrame;
    
    public delegate void TerrainTriggerCallback();

    #region callbacks and events
    /// <summary>
    /// Created eagerly on first use of the class, so its constructor's network subscriptions are in
    /// place before Singleton returns.
    /// </summary>
    private static readonly ClientManager _instance = new ClientManager();

    /// <summary>
    /// Raised whenever TeamInControl is assigned. Disconnecting drops all subscribers.
    /// </summary>
    public static event TeamControllerEvent TheTeamControllerEvent;


    public ClientManager() {
        NetEntitySystem.Singleton.DisconnectFromServer += OnDisconnectFromServer;
        NetEntitySystem.Singleton.ConnectWithServer += OnConnectWithServer;
    }
    #endregion

    #region accessors
    //8Jun, Singeleton to Singleton, must always use .Singleton to call .thisFunc

    public static ClientManager Singleton {
        get {
            return _instance;
        }
    }

    #endregion

    #region setters and getters


    public NetworkComponent TheNetwork {
        get;
        set;
    }

    public GameObject ConnectionObj {
        get;
        set;
    }

    /// <summary>
    /// Null while no army is controlled, instead of throwing.
    /// </summary>
    public GameObject ArmyObjectInControl {
        get {
            if(ArmyInControl == null) {
                return null;
            }
            return ArmyInControl.gameObject;
        }
    }

    public GameObject FormationObjectInControl {
        get {
            if(FormationInControl == null) {
                return null;
            }
            return FormationInControl.gameObject;
        }
    }

    /// <summary>
    /// FormationInControl is cleared through its setter, so the previous formation's aura is
    /// hidden, while the selection list is emptied directly without the per-formation visuals that
    /// ClearFormationInControlList turns off. It also empties the global formation list, object
    /// pool, effect cache, dead info panel pool and GameUtil's last buffer.
    /// </summary>
    public void Reset() {
        FormationInControl = null;
        ConnectionObj = null;
        FormationInControlList.Clear();
        _armyContrlled = null;
        _teamControlled = null;

        TerrainToFormationsMap.Clear(); //quite destructive
        TerrainIDToHideFOWFunc.Clear();

        FormationMemSpawner.AllFormations.Clear();

        GameObjectPool.Singleton.ThePool.Clear();
        VisualEffectManager.Singleton.EffectCacheList.Clear();
        HealthAgent.InfoPanelDeadPool.Clear();  //clear InfoPanelDeadPool

        GameUtil.ClearLastBuffer();
    }
    #endregion

    #region FormationInControl

    //us a list so as to select multiple, and relacementmaterial of HighlighterScript may not work
    private List<Formation> FormationInControlList = new List<Formation>();

    public bool IsFormationInControlList(Formation f) {
        return FormationInControlList.Contains(f); ;
    }

    //comparing with unityobj

    internal bool IsFormationInControlList(GameObject gameObj) {
        // Compares GameObject references, for callers that hold a scene object rather than a
        // Formation.
        for(int i = 0; i < FormationInControlList.Count; i++) {
            if(FormationInControlList[i].gameObject == gameObj) {
                return true;
            }
        }
        return false;
    }

    public Formation FormationInControl {
        get {
            return _formationInControl;
        }

        // Hides the old formation's aura, then plays the select sound and shows the aura for the
        // new one. Setting the same formation again replays the sound, and setting null only hides
        // the old aura.
        set {
            if(_formationInControl != null) {
                if(_formationInControl.PConfig.TheAuraDisplay != null) {
                    _formationInControl.PConfig.TheAuraDisplay.SetActive(false);
                }
            }

            _formationInControl = value;
            if(_formationInControl != null) {
                GlobalSoundManager.PlayUnitSound(_formationInControl.PConfig, UnitSoundEnum.SelectUnit);
                if(_formationInControl.PConfig.TheAuraDisplay != null) {
                    _formationInControl.PConfig.TheAuraDisplay.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Returns the live list, not a copy, so changes made by callers skip the frame stamp and
    /// visuals.
    /// </summary>
    public List<Formation> GetFormationsInControl() {
        return FormationInControlList;
    }

    /// <summary>
    /// Turns off each member's highlight, projector and aura before emptying the list, stamps the
    /// frame and clears the portrait HUD. A missing member spawner is logged and skipped.
    /// </summary>
    public void ClearFormationInControlList() {
        for(int i = 0; i < FormationInControlList.Count; i++) {
            HighlighterScript.UnHightlightFormation(FormationInControlList[i].gameObject);
            FormationMemSpawner fms = FormationInControlList[i].GetFormationPropertyConfig().TheFormationMemSpawner;
            if(fms != null) {
                fms.SetProjectorSelection(false);
            } else {
                Debug.LogError("ClientMgr ln99: formationmemspawner missing");
            }
            if(FormationInControlList[i].PConfig.TheAuraDisplay != null) {
                FormationInControlList[i].PConfig.TheAuraDisplay.SetActive(false);
            }
        }
        FormationInControlList.Clear();
        FormationInControlChangeFrame = Time.frameCount;

        FormationPortraitHUDAgentManager.Singleton.ClearSelection();
    }

    /// <summary>
    /// There is no duplicate check, so adding a formation twice lists it twice. Each
    /// RemoveFormationInControl call removes only one entry.
    /// </summary>
    internal void AddFormationInControl(Formation formation) {
        FormationInControlList.Add(formation);
        FormationInControlChangeFrame = Time.frameCount;
        FormationPortraitHUDAgentManager.Singleton.
            AddSelection(formation.GetFormationPropertyConfig().ThePortraitHudAgent);

        formation.GetFormationPropertyConfig().TheFormationMemSpawner.SetProjectorSelection(true);
        HighlighterScript.HightlightFormation(formation.gameObject, UnitSelectionColor.SELECTED);

        if(formation.PConfig.TheAuraDisplay != null) {
            formation.PConfig.TheAuraDisplay.SetActive(true);
        }
    }

    /// <summary>
    /// Turns the visuals off even when the formation was not in the list.
    /// </summary>
    public void RemoveFormationInControl(Formation formation) {
        FormationInControlList.Remove(formation);
        FormationInControlChangeFrame = Time.frameCount;
        FormationPortraitHUDAgentManager.Singleton.
             RemoveSelection(formation.GetFormationPropertyConfig().ThePortraitHudAgent);
        formation.GetFormationPropertyConfig().TheFormationMemSpawner.SetProjectorSelection(false);
        HighlighterScript.UnHightlightFormation(formation.gameObject);
        if(formation.PConfig.TheAuraDisplay != null) {
            formation.PConfig.TheAuraDisplay.SetActive(false);
        }
    }

    /// <summary>
    /// Returns -1 when the formation is not selected.
    /// </summary>
    internal int IndexInFormationControlList(Formation formation) {
        return FormationInControlList.IndexOf(formation);
    }

    #endregion

    public Army ArmyInControl {
        get {
            return _armyContrlled;
        }

        // The value must not be null because its commander name is read at once. The disconnect
        // handler clears the field directly to bypass this.
        set {
            _armyContrlled = value;
            ClientResultSheet.ThePlayerName = _armyContrlled.CommanderName;
            Debug.LogError("debug: Commander Name " + ClientResultSheet.ThePlayerName);
        }
    }

    public Team TeamInControl {
        get {
            return _teamControlled;
        }

        // The value must not be null because its team key is read for the result sheet, and the
        // assignment also raises TheTeamControllerEvent.
        set {
            _teamControlled = value;

            ClientResultSheet.ThePlayerTeam = _teamControlled.TeamKey;

            OnTeamInControlUpdated();
        }
    }

    /// <summary>
    /// Returns NA while no team is controlled, which makes SameTeam false for any real team id.
    /// </summary>
    public TeamBaseEnum TheTeamBaseId {
        get {
            if(TeamInControl == null) {
                return TeamBaseEnum.NA;
            }
            return TeamInControl.TeamKey;
        }
    }

    /// <summary>
    /// Checks in order for a formation configurator, a nexus and an army on the object, and the
    /// first match decides the answer. A missing team or an object that matches none of these gives
    /// false.
    /// </summary>
    public bool SameTeamWithMe(GameObject gameObj) {
        FormationPropertyConfigurator formationProperty = FormationConfiguratorManager.Singleton.GetConfigurator(gameObj);
        if(formationProperty != null) {
            //for formations
            Team whichTeamFormationBelongs = formationProperty.TheFormation.GetTeam();
            if(whichTeamFormationBelongs == null) {
                return false;
            }
            return whichTeamFormationBelongs == TeamInControl;
        }

        SpawnNexusPropertyConfigurator nexusConfigurator = gameObj.GetComponent(typeof(SpawnNexusPropertyConfigurator)) as SpawnNexusPropertyConfigurator;
        if(nexusConfigurator != null) {
            //for Nexus
            Team team = nexusConfigurator.TheTeam;
            if(team == null) {
                return false;
            }
            return team == TeamInControl;
        }

        ArmyPropertyConfigurator armyConfigurator = gameObj.GetComponent(typeof(ArmyPropertyConfigurator)) as ArmyPropertyConfigurator;
        if(armyConfigurator != null) {
            //for armies
            Team team = armyConfigurator.TheArmy.TheTeam;
            if(team == null) {
                return false;
            }
            return team == TeamInControl;
        }

        return false;
    }

    /// <summary>
    /// Compares teams directly, so a formation with no team matches while no team is controlled.
    /// </summary>
    public bool IsFriendlyFormation(Formation formation) {
        return formation.TheArmy.TheTeam == TeamInControl;
    }

    #region server commands sender
    /// <summary>
    /// Spawns the actor type in GameUtil.CurrentActorEnum at the tile selector's position. An army
    /// must be controlled, and TheNetwork must be set, which is no longer true after a disconnect.
    /// </summary>
    public void SpawnFormation() {
        if(ArmyInControl == null) {
            Debug.LogError("Army in Control null");
            return;
        }

        int armyNetId = ArmyInControl.ArmyNetId;

        /*
         * Since this is called by server, server needs to know what kind of actor server wants to spawn
         * This actor type should be determined in clientmousehandlingagent
         * so set the actor type there..
         * 
        */

        SpawnFormationCmd cmd = new SpawnFormationCmd();

        cmd.mArmyId.Data = armyNetId;
        cmd.mFormationType.Data = (byte)GameUtil.CurrentActorEnum; //serverside will use this data to spawn
        cmd.mPosition.Data = GridManager.Singleton.TheTileSelectorManager.gameObject.transform.position;

        Debug.LogError("Request spawn " + GameUtil.CurrentActorEnum + " at " + cmd.mPosition.Data);

        TheNetwork.SendToServer(cmd);
    }

    /// <summary>
    /// Same as the overload above, except that the caller chooses the actor type.
    /// </summary>
    public void SpawnFormation(ActorEnum actor) {
        if(ArmyInControl == null) {
            Debug.Log("Army in Control null");
            return;
        }

        int armyNetId = ArmyInControl.ArmyNetId;

        /*
         * Since this is called by server, server needs to know what kind of actor server wants to spawn
         * This actor type should be determined in clientmousehandlingagent
         * so set the actor type there..
         * 
        */

        SpawnFormationCmd cmd = new SpawnFormationCmd();

        cmd.mArmyId.Data = armyNetId;
        cmd.mFormationType.Data = (byte)actor;
        cmd.mPosition.Data = GridManager.Singleton.TheTileSelectorManager.gameObject.transform.position;

        TheNetwork.SendToServer(cmd);
    }

    public void SendToServer(NetCmd cmd) {
        TheNetwork.SendToServer(cmd);
    }
    #endregion

    //used for development purpose, before full client system is done

    internal int GetNextCameraTarget(bool forward) {
        // Cycles through the controlled army's formations from the current selection and wraps at
        // both ends. With 3 formations and the last one selected, forward gives index 0. With none
        // selected, forward starts at 0 and backward starts at the last one. An army must be
        // controlled.
        Army army = ArmyInControl;

        int currentindex = 0;

        List<Formation> formations = army.UnitFormations;

        if(Singleton.FormationInControl != null) {

            for(int i = 0; i < formations.Count; i++) {
                Formation frm = formations[i];

                if(frm == FormationInControl) {
                    currentindex = i;
                    break;
                }
            }

            if(forward) {
                currentindex++;
            } else {
                currentindex--;
            }

        } else {
            if(!forward) {
                currentindex = formations.Count - 1;
            }
        }

        // With an empty formation list the index is still out of range after wrapping (-1 or 0
        // against a count of 0), so the team's net id is returned instead.
        if(currentindex < 0) {
            currentindex = formations.Count - 1;

        } else if(currentindex >= formations.Count) {
            currentindex = 0;
        }

        if(currentindex < 0 || currentindex >= formations.Count) {
            return Singleton.TeamInControl.TeamNetId;
        }

        Formation targetFormation = formations[currentindex];

        return targetFormation.NetId;
    }

    #region callbacks and events
    /// <summary>
    /// Called from the TeamInControl setter.
    /// </summary>
    internal void OnTeamInControlUpdated() {
        if(TheTeamControllerEvent != null) {
            TheTeamControllerEvent();
        }
    }

    /// <summary>
    /// Sets up the message labels and tells the display UI, if there is one, that the connection is
    /// up.
    /// </summary>
    public void OnConnectWithServer() {
        MessageCenter.Singleton.ConfigLabels();
        if(MessageCenter.Singleton.TheDisplayUI != null) {
            MessageCenter.Singleton.TheDisplayUI.OnConnect();
        }
    }

    /// <summary>
    /// Drops the network, connection, army and client formation list, clears FormationInControl
    /// through its setter so its aura is hidden, removes every team-event subscriber, then tells
    /// the UI and the team health display, and removes in-game control.
    /// </summary>
    public void OnDisconnectFromServer() {
        AllClientFormations.Clear();
        ConnectionObj = null;
        TheNetwork = null;
        FormationInControl = null;
        _armyContrlled = null;
        TheTeamControllerEvent = null;

        if(MessageCenter.Singleton.TheDisplayUI != null) {
            MessageCenter.Singleton.TheDisplayUI.OnDisconnect();
        }
        TeamHealthAgent.OnDisconnect();
        GameUtil.RemoveInGameControl();
    }
    #endregion

    /// <summary>
    /// True when the command's target team equals the controlled team's base id.
    /// </summary>
    internal bool SameTeam(TeamHealthDeductionCmd _cmdDetails) {
        if(TheTeamBaseId == (TeamBaseEnum)_cmdDetails.mTargetTeam.Data) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Cleared on disconnect.
    /// </summary>
    public List<Formation> AllClientFormations = new List<Formation>();


    #region FOW role

    public delegate void TeamControllerEvent();

    /// <summary>
    /// Registers the formation under the terrain ID, ignoring repeats. showCallback runs whenever
    /// the list holds exactly one formation afterwards, which covers a new ID, a first arrival
    /// after the list emptied, and a repeated add by the sole occupant. Only the first hide
    /// callback given for an ID is kept.
    /// </summary>
    public void AddFormationInTerrainID(int terrainID, Formation formation
            , TerrainTriggerCallback showCallback, TerrainTriggerCallback hideCallback) {
        if(TerrainToFormationsMap.ContainsKey(terrainID)) {
            List<Formation> formations = TerrainToFormationsMap[terrainID];
            if(!formations.Contains(formation)) {
                formations.Add(formation);
            }
            //only modify visualization when there is no formation
            if(formations.Count == 1) {//added first 
                showCallback();//from black to normal
            }
        } else {
            List<Formation> addNewList = new List<Formation>();
            addNewList.Add(formation);
            TerrainToFormationsMap.Add(terrainID, addNewList);

            showCallback();//from black to normal
        }

        //two areas may have same id, but inside will have reference to difference tall grass script instances
        if(!TerrainIDToHideFOWFunc.ContainsKey(terrainID)) {
            TerrainIDToHideFOWFunc.Add(terrainID, hideCallback);
        }
    }

    /// <summary>
    /// Unknown IDs and formations not listed are ignored. When the last formation leaves, the
    /// stored hide callback runs, and the empty list stays so a later add shows the area again.
    /// </summary>
    public void RemoveFormationFromTerrainID(int terrainID, Formation formation) {
        if(TerrainToFormationsMap.ContainsKey(terrainID)) {
            List<Formation> formations = TerrainToFormationsMap[terrainID];
            if(formations.Contains(formation)) {
                formations.Remove(formation);
                //only modify visualization when there is no formation
                if(formations.Count == 0) {
                    TerrainIDToHideFOWFunc[terrainID]();//back to black FOW
                }
            }
        }
    }

    /// <summary>
    /// False both for IDs never seen and for IDs whose list has emptied.
    /// </summary>
    public bool HasFormationInTerrainID(int terrainID) {
        return TerrainToFormationsMap.ContainsKey(terrainID) && TerrainToFormationsMap[terrainID].Count > 0;
    }

    /// <summary>
    /// Leaves every tall-grass area the formation recorded, so areas it alone occupied return to
    /// fog.
    /// </summary>
    public void OnFriendlyFormationDeath(Formation formation) {
        for(int i = 0; i < formation.TallGrassTerrainID.Count; i++) {
            RemoveFormationFromTerrainID(formation.TallGrassTerrainID[i], formation);
        }
    }
    #endregion

    public MatchFindCmd CurrentMatch {
        get; set;
    }
}
