/*
 * Counts LifeTime down and, once it drops below zero, optionally spawns ObjSpawn in place and then
 * deactivates the object. The counter is not restored, so a reactivated object deactivates again
 * on its next Update.
 */
using UnityEngine;

public class AutoDisableScript : MonoBehaviour {
    public float LifeTime = 2.0f;
    public bool SpawnOnDisable = false;
    public GameObject ObjSpawn;

    void Update() {
        LifeTime -= Time.deltaTime;
        if (LifeTime < 0) {
            if (SpawnOnDisable) {
                Instantiate(ObjSpawn, gameObject.transform.position, gameObject.transform.rotation);
            }
            gameObject.SetActive(false);
        }
    }
}
