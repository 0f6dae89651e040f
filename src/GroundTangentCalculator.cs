/*
 * Tilts the object to match the ground under four corner points while keeping its yaw. A coroutine
 * started in Start repeats every 0.01 to 0.015 seconds. Each pass casts a ray down at every
 * corner, builds a normal from the hits, eases the current normal toward it and applies the tilt.
 * NormalCharacterMotor's desired movement decides whether the yaw is refreshed.
 */
using System.Collections;
using UnityEngine;


public class GroundTangentCalculator : MonoBehaviour {
    public Transform backLeft;
    public Transform backRight;
    public Transform frontLeft;
    public Transform frontRight;
    Vector3 curNormal = Vector3.up;
    RaycastHit bl, br, fl, fr;
    Vector3 upDir;
    NormalCharacterMotor motor;
    float originalY, previousY = 0f;
    int layerMask;

    void Start() {
        motor = GetComponent(typeof(NormalCharacterMotor)) as NormalCharacterMotor;
        layerMask = 784;
        // Inverting 784 makes the rays hit every layer except those set in that value.
        layerMask = ~layerMask;
        StartCoroutine(CalculateNormal());
    }

    IEnumerator CalculateNormal() {
        while (true) {
            // Each ray starts one unit above its corner and reaches 3 units, so it finds ground up
            // to 2 units below the corner.
            Physics.Raycast(backLeft.position + Vector3.up, Vector3.down, out bl, 3f, layerMask);
            Physics.Raycast(backRight.position + Vector3.up, Vector3.down, out br, 3f, layerMask);
            Physics.Raycast(frontLeft.position + Vector3.up, Vector3.down, out fl, 3f, layerMask);
            Physics.Raycast(frontRight.position + Vector3.up, Vector3.down, out fr, 3f, layerMask);

            // Summing the cross products of consecutive corner hits around the closed quad gives
            // its area normal; the common Vector3.up offset cancels out over the loop.
            upDir = (Vector3.Cross(br.point - Vector3.up, bl.point - Vector3.up) +
                Vector3.Cross(bl.point - Vector3.up, fl.point - Vector3.up) +
                Vector3.Cross(fl.point - Vector3.up, fr.point - Vector3.up) +
                Vector3.Cross(fr.point - Vector3.up, br.point - Vector3.up)).normalized;


            // With a frame time of 0.02 seconds, the current normal moves 8% of the way toward the
            // new one on each pass.
            curNormal = Vector3.Lerp(curNormal, upDir, 4f * Time.deltaTime);

            /////////////////Feedbacking
            Debug.DrawRay(br.point, Vector3.up);
            Debug.DrawRay(bl.point, Vector3.up);
            Debug.DrawRay(fl.point, Vector3.up);
            Debug.DrawRay(fr.point, Vector3.up);
            

            //Tilt it with ground when moving but don't move in y
            if (motor.desiredMovementDirection != Vector3.zero) {
                // The yaw is read back only while moving, so a stationary object keeps its last
                // moving yaw, or 0 before it first moves.
                originalY = transform.rotation.eulerAngles.y % 360f;
                Quaternion grndTilt = Quaternion.FromToRotation(Vector3.up, curNormal);
                transform.rotation = grndTilt * Quaternion.Euler(0f, originalY, 0f);
            } else if (motor.desiredMovementDirection == Vector3.zero) {
                Quaternion grndTilt = Quaternion.FromToRotation(Vector3.up, curNormal);
                transform.rotation = grndTilt * Quaternion.Euler(0f, originalY, 0f);
            }
            float nextRaycastTime = Random.Range(0.01f, 0.015f);
            yield return new WaitForSeconds(nextRaycastTime);
        }//while
    } //CalculateNormal
}
