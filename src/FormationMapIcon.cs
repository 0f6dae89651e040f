/*
 * Colours a formation's minimap icon and banner each frame and keeps the icon 100 units above the
 * formation's label. Own-team formations are blue when another army controls them, yellow when
 * they are in the client's control list, and green otherwise. Enemy formations are red, and their
 * icon is shown or hidden according to the formation's visibility data.
 */
using UnityEngine;

public class FormationMapIcon : MonoBehaviour {
    public GameObject MapIcon;
    public GameObject Banner;

    private Transform _mapTransform;
    private FormationPropertyConfigurator _fpc;
    private Material _mapMaterial;
    private Material _bannerMaterial;

    public bool UseBlendPos = false;

    void Awake() {
        _mapTransform = MapIcon.transform;
        _fpc = gameObject.GetComponent(typeof(FormationPropertyConfigurator)) as FormationPropertyConfigurator;
        _mapMaterial = MapIcon.renderer.material;
        _bannerMaterial = Banner.renderer.material;
    }

    void Update() {
        // Until the configurator holds the formation's stats (its entity config), nothing is coloured or moved.
        if (_fpc.TheFormationStats == null) {
            return;
        }

        if (ClientManager.Singleton.TeamInControl == _fpc.TheFormation.GetTeam()) {
            if (ClientManager.Singleton.ArmyInControl != _fpc.TheFormation.TheArmy) { //Blue Color
                _mapMaterial.color = Color.blue;
                _bannerMaterial.color = Color.blue;
            } else if (GameUtil.IsClient() && ClientManager.Singleton.IsFormationInControlList(_fpc.TheFormation)) { //Selected
                _mapMaterial.color = Color.yellow; 
                _bannerMaterial.color = Color.yellow; 
            } else { // Normal
                _mapMaterial.color = Color.green; 
                _bannerMaterial.color = Color.green; 
            }
        } else {
            //apply enemy color whatever it is revealed or not
            _mapMaterial.color = Color.red;
            _bannerMaterial.color = Color.red;

            //begin enemy revealation or masking on mini-map
            if (_fpc.GetVisibilityData()) {
                // The activeSelf checks call SetActive only when the state actually changes.
                if (!MapIcon.activeSelf) {
                    MapIcon.SetActive(true);
                }
            }else{
                if (MapIcon.activeSelf) {
                    MapIcon.SetActive(false);
                }
            }
        }

        // The position is updated even for hidden enemy icons, so they appear in the right place
        // when revealed.
        if (_fpc.TheFormation.TheClientMemSpawner != null) {
            _mapTransform.position = _fpc.TheFormation.TheClientMemSpawner.GetTargetLabelPos() + new Vector3(0, 100, 0);
        }
    }
}
