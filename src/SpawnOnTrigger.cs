/*
 * Spawns a copy of Thing, with this object's rotation, half a unit above it on every trigger
 * entry, and logs when Thing is not set.
 */
using UnityEngine;

public class SpawnOnTrigger : MonoBehaviour{
    public GameObject Thing = null;

    void Start(){}

    void OnTriggerEnter(Collider hit) {
        if (Thing != null) {
            Instantiate(Thing, gameObject.transform.position + new Vector3(0, 0.5f, 0), gameObject.transform.rotation);
        } else {
            Debug.Log("Nothing to spawn for " + gameObject.name);
        }
    }
}
