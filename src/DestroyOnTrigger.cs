/*
 * Destroys its own object when it enters any trigger, whatever collider it meets.
 */
using UnityEngine;

public class DestroyOnTrigger : MonoBehaviour {
    void OnTriggerEnter(Collider hit) {
        Destroy(gameObject);
    }
}
