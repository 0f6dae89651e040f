using UnityEngine;

/// <summary>
/// Procedure: Applies defense-bypassing damage to all player formations (both teams) based on a percent of max hp (i.e. 2% hp DPS) at set intervals. 
///  Creates a warning message with countdown when a global hazard is about to start.
/// </summary>
public class GlobalHazardEffect : MonoBehaviour {
    public string WarningMessage; // Text that appears on warning sign.
    public float WarningDuration; // How long the warning stays up before the global hazard goes off
    public float PercentHealthDPS; // Amount of max health taken from player team.
    public float HazardFirstStartTime; // Time when the first global hazard occurs.
    public float HazardDuration;  // Duration of a single global hazard before it ends.
    public float HazardInterval; // interval between global hazards.
    public GameObject ClientVisualsObject; // visual effects caused by the global hazard.
                
    private float _nextHazardStartTime;
    private float _nextHazardEndTime;
    private float _nextWarningStartTime;

    private float _nextDamageTime;    
    private float _healthRatio = 0;
    
    private int _timeElapsed = 0;
    
	
    void Awake () {
        _nextHazardStartTime = HazardFirstStartTime;
        _nextHazardEndTime = _nextHazardStartTime + HazardDuration;
        _nextWarningStartTime = _nextHazardStartTime - WarningDuration;
        _nextDamageTime = _nextHazardStartTime;
        _healthRatio = PercentHealthDPS / 100f;
    }

	// Update is called once per frame
	void Update () {
        if (GameUtil.TheGameStatus == GameStatus.Started) {
            _timeElapsed = 900 - SystemPropertyConfigurator.Singleton.GetGameTime();
            if (GameUtil.IsServer()) {
                OnServerUpdate();
            }
            else if (GameUtil.IsClient()) {
                OnClientUpdate();
            }
        }		
	}

    private void OnServerUpdate() {  
        if (_timeElapsed >= _nextHazardStartTime) {
              // start the next global hazard, damage formations at 
              // Each elapsed second of the hazard     
                if (_timeElapsed < _nextHazardEndTime) {                                  
                    // Apply percent of Max HP DPS to all formations on all teams.
                    if (_timeElapsed >= _nextDamageTime) {
                        // apply hazard hp dps to all formations.
                        for (int i = 0; i < TeamManager.Singleton.Teams.Count; i++) {
                            for (int j = 0; j < TeamManager.Singleton.Teams[i].GetArmys().Count; j++) {
                                for (int k = 0; k < TeamManager.Singleton.Teams[i].GetArmys()[j].Formations.Count; k++) {
                                    TeamManager.Singleton.Teams[i].GetArmys()[j].Formations[k].ApplyGlobalHazard(_healthRatio);
                                }
                            }
                        }
                        _nextDamageTime++;
                    }
                }
                else {    
                    // Hazard time is up,
                    // Set the interval timer on the next hazard                 
                    _nextHazardStartTime += HazardInterval;
                    _nextHazardEndTime = _nextHazardStartTime + HazardDuration;    
                    _nextDamageTime = _nextHazardStartTime;
                }
            }
    }

    private void OnClientUpdate() {
        // Start warning message X seconds before the global hazard
        if (_timeElapsed >= _nextWarningStartTime) {
            if (_timeElapsed < _nextHazardStartTime) {
                GlobalHazardIndicator.Singleton.DisplayWarning(WarningMessage, _nextHazardStartTime);
            }
            else {
                // start displaying hazard
                GlobalHazardIndicator.Singleton.HideWarning();
                if (_timeElapsed < _nextHazardEndTime) {
                    if (ClientVisualsObject != null && !ClientVisualsObject.activeSelf) {
                        ClientVisualsObject.SetActive(true);
                    }
                }
                else {
                    // remove visual fx for hazard
                    if (ClientVisualsObject != null && ClientVisualsObject.activeSelf) {
                        ClientVisualsObject.SetActive(false);
                    }

                    _nextHazardStartTime += HazardInterval;
                    _nextHazardEndTime = _nextHazardStartTime + HazardDuration;
                    _nextWarningStartTime = _nextHazardStartTime - WarningDuration;                    
                }
            }
        }    
    }
}
