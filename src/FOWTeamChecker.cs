/*
 * Switches this object's fog-of-war revealer on only while its parent formation belongs to the
 * team the client controls, or else its parent spawn base does; this is checked every frame.
 */
using UnityEngine;

public class FOWTeamChecker : MonoBehaviour {
    FOWRevealer _FOWRevealer;
    FormationPropertyConfigurator _fp;
    SpawnNexusPropertyConfigurator _sp;

    void Awake() {
        _FOWRevealer = gameObject.GetComponent(typeof(FOWRevealer)) as FOWRevealer;
        _fp = transform.parent.gameObject.GetComponent(typeof(FormationPropertyConfigurator)) as FormationPropertyConfigurator;
        _sp = transform.parent.gameObject.GetComponent(typeof(SpawnNexusPropertyConfigurator)) as SpawnNexusPropertyConfigurator;
    }
	
	void Update () {
        if (_FOWRevealer == null) {
            return;
        }

        // A formation parent takes precedence; if neither component was found, the revealer keeps
        // its last state.
        if (_fp != null) {
            _FOWRevealer.isActive = ClientManager.Singleton.TeamInControl == _fp.TheFormation.GetTeam();
        } else if (_sp != null) {
            _FOWRevealer.isActive = ClientManager.Singleton.TeamInControl == _sp.TheTeam;
        }
	}
}
