/*
 * Decides every LOSCheckInterval seconds which living troops of the two bases' teams are visible.
 * Each check first sets every troop's visibility from its revealed flag or from being near the
 * opposing base. After that it only switches troops on: when an unobstructed opponent has the
 * troop in vision range and the grass and stealth rules allow it, or when a vision area not owned
 * by the troop's team or Divine covers it. Vision areas are registered through AddVisionArea and
 * RemoveVisionArea, and other code reaches the instance through Singleton.
 */
using UnityEngine;
using System.Collections.Generic;

public class TeamSight : MonoBehaviour {
	public static TeamSight Singleton;

	public List<FormationPropertyConfigurator> Team1Members = new List<FormationPropertyConfigurator>();
	public List<FormationPropertyConfigurator> Team2Members = new List<FormationPropertyConfigurator>();
    public float LOSCheckInterval = 0.5f;
    public float GrassRevealDist = 20f;

    public Team Team1, Team2;
    public LayerMask ObstructionLayers;

    float _nextLOSCheckTime;
    bool _LOSCheckAllowed = true;

    List<AreaEntityPropertyConfigurator> _visionAreas = new List<AreaEntityPropertyConfigurator>();

    void Awake() {
        // Singleton is set in Awake, so it points to the last TeamSight to wake.
        Singleton = this;
    }

    void Start() {
        // Sight is decided on the server; a client, which gets the bases later over the network, shows what it is sent.
        if (GameUtil.IsClient()) {
            enabled = false;
            return;
        }
        // The bases are found by object name, so the scene needs objects named Base 1 and Base 2
        // carrying SpawnNexusPropertyConfigurator; Team1 and Team2 are fixed from then on.
        Team1 = ((GameObject.Find("Base 1").GetComponent(typeof(SpawnNexusPropertyConfigurator))) as SpawnNexusPropertyConfigurator).TheTeam;
        Team2 = ((GameObject.Find("Base 2").GetComponent(typeof(SpawnNexusPropertyConfigurator))) as SpawnNexusPropertyConfigurator).TheTeam;
    }
	
	void Update () {
        // A check runs on the first frame and then on the first frame at least LOSCheckInterval
        // seconds after the previous one, so with 0.5 it runs about twice a second whatever the
        // frame rate.
        if (!_LOSCheckAllowed && Time.time>= _nextLOSCheckTime) {
            _LOSCheckAllowed = true;
        }

        if (_LOSCheckAllowed) {
            _LOSCheckAllowed = false;
            _nextLOSCheckTime = Time.time+LOSCheckInterval;

            
            List<FormationPropertyConfigurator> ownTeam = Team1.GetAliveTroop();
            List<FormationPropertyConfigurator> enemyTeam = Team2.GetAliveTroop();

            for (int i = 0; i < ownTeam.Count; i++) {
                // 2500 is compared with a squared distance, so a troop within 50 units of the
                // opposing team's object is visible; this pass can also hide troops, while the
                // later passes only reveal them.
                ownTeam[i].SetVisibility(ownTeam[i].TheFormation.IsRevealed || ((Vector3.SqrMagnitude(Team2.gameObject.transform.position - ownTeam[i].TheFormation.GetPosition())) <= 2500));
            }

            for (int i = 0; i < enemyTeam.Count; i++) {
                enemyTeam[i].SetVisibility(enemyTeam[i].TheFormation.IsRevealed || ((Vector3.SqrMagnitude(Team1.gameObject.transform.position - enemyTeam[i].TheFormation.GetPosition())) <= 2500));
            }
            
            for (int i = 0; i < ownTeam.Count; i++) {
                FormationPropertyConfigurator ownTroop = ownTeam[i];
                Vector3 ownEyePos = ownTroop.GetEyePos();
                float ownVisionRange = ownTroop.GetVisionRange();
                TeamSightParams ownParam = ownTroop.GetSightParam();

                for (int j = 0; j < enemyTeam.Count; j++) {

                    FormationPropertyConfigurator enemyTroop = enemyTeam[j];
                    Vector3 enemyEyePos = enemyTroop.GetEyePos();
                    float enemyVisionRange = enemyTroop.GetVisionRange();
                    TeamSightParams enemyParam = enemyTroop.GetSightParam();

                    // A blocked line between the two eye positions stops sight in both directions,
                    // but the area checks below still run.
                    if (!Physics.Linecast(ownEyePos, enemyEyePos, (int)ObstructionLayers)) {
                        float distance = Vector3.SqrMagnitude(ownEyePos - enemyEyePos);

                        if ((distance <= (ownVisionRange * ownVisionRange)) && (!enemyParam.IsVisible)) {
                            // Tall grass hides a troop that can hide in it, unless the viewer is
                            // also in tall grass with the same terrain ID; a stealthed troop then
                            // also needs a viewer with true sight.
                            if (!enemyParam.CanHideInGrass || !enemyParam.IsInTallGrass || (ownParam.IsInTallGrass && enemyTroop.HasSameTerrainID(ownTroop.TheFormation))) {
                                if (!enemyParam.IsStealthed || ownTroop.HasTrueSight()) {
                                    enemyTroop.SetVisibility(true);
                                }
                            }
                        }

                        // This mirrors the check above with the roles swapped, so each pair is
                        // tested once in each direction.
                        if ((distance <= (enemyVisionRange * enemyVisionRange)) && (!ownParam.IsVisible)) {
                            if (!ownParam.CanHideInGrass || !ownParam.IsInTallGrass || (enemyParam.IsInTallGrass && ownTroop.HasSameTerrainID(enemyTroop.TheFormation))){
                                if (!ownParam.IsStealthed || enemyTroop.HasTrueSight()) { 
                                        ownTroop.SetVisibility(true);
                                }
                            }
                        }
                    }
                }

                // reveal own if they are in area entity vision range
                if (!ownParam.IsVisible && !ownParam.IsStealthed && VerifyAreaVision(ownTroop.TheFormation)) {
                    ownTroop.SetVisibility(true);
                }
            }

            // reveal enemy if they are in area entity vision range, even when the own team has no troops
            for (int i = 0; i < enemyTeam.Count; i++) {
                TeamSightParams enemyAreaParam = enemyTeam[i].GetSightParam();
                if (!enemyAreaParam.IsVisible && !enemyAreaParam.IsStealthed && VerifyAreaVision(enemyTeam[i].TheFormation)) {
                    enemyTeam[i].SetVisibility(true);
                }
            }
        }
	}

    bool VerifyAreaVision(Formation formation) {
        for (int i = 0; i < _visionAreas.Count; i++) {
            // Areas owned by Divine, or by the formation's own team, never reveal it; with a
            // reveal distance of 15, a formation 14 units away counts (196 ≤ 225).
            if (_visionAreas[i].GetOwner() != TeamBaseEnum.Divine && _visionAreas[i].GetOwner() != formation.TheArmy.TheTeam.TeamKey) {
                float range = _visionAreas[i].GetRevealDistance();
                if (Vector3.SqrMagnitude(formation.GetPosition() - _visionAreas[i].transform.position) <= (range * range)) {
                    return true;
                }
            }
        }
        return false;
    }

    public void AddVisionArea(AreaEntityPropertyConfigurator aepConfig) {
        // Duplicates are ignored, so each area is tested only once per formation.
        if (!_visionAreas.Contains(aepConfig)) {
            _visionAreas.Add(aepConfig);
        }
    }

    public void RemoveVisionArea(AreaEntityPropertyConfigurator aepConfig) {
        if (_visionAreas.Contains(aepConfig)) {
            _visionAreas.Remove(aepConfig);
        }
    }
}
