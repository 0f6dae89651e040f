/*
 * Flies forward at DriveSpeed metres per second and, while ArmDuration is still positive, turns
 * toward TargetPoint at a rate set by Damping; after that it keeps its last heading.
 */
using UnityEngine;

public class HomingProjectileScript : ObjectTranslationBase {
    public float DriveSpeed = 0.0f; // Drive speed is represented by meter.
    public float ArmDuration = 0.0f;

    // Private fields.
    private Quaternion _rotation1;
    public float Damping = 1;

    // Methods.
    void Start() {
    }

    void Update() {
        transform.Translate(Vector3.forward * Time.deltaTime * DriveSpeed);
        ArmDuration -= Time.deltaTime;

        if (ArmDuration > 0.0f) {
            // With Damping 1 at 60 frames per second, each frame closes about 1.7% of the
            // remaining angle.
            _rotation1 = Quaternion.LookRotation(base.TargetPoint - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, _rotation1, Time.deltaTime * Damping);
       }
    }
} // HomingProjectile
