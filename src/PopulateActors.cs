/*
 * Replaces each active child marker with an instance of the unit prefab for TheActor, at the
 * marker's position and rotation and at the stat's uniform scale, then hides the marker.
 */
using UnityEngine;

public class PopulateActors : MonoBehaviour {
    public ActorEnum TheActor;

    private bool _isPopulated = false;

    void Update() {
        if (!_isPopulated) {
            // The flag is set before the lookup, so this runs once, in the first Update, and a
            // missing stat is never retried.
            _isPopulated = true;

            FormationUnitStat fus = FormationDataMB.Singleton.GetFormationStat(TheActor);
            if (fus == null) {
                return;
            }

            for (int i = 0; i < transform.childCount; i++) {
                if (!transform.GetChild(i).gameObject.activeSelf) {
                    continue;
                }
                GameObject go = Instantiate(fus.UnitPrefab) as GameObject;
                go.transform.position = transform.GetChild(i).position;
                go.transform.rotation = transform.GetChild(i).rotation;
                go.transform.localScale = new Vector3(fus.InGameUnitScale, fus.InGameUnitScale, fus.InGameUnitScale);
                transform.GetChild(i).gameObject.SetActive(false);
                go.SetActive(true);
            }
        }
    }
}
