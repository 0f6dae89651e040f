/*
 * Moves the object each frame along Vector in its local axes at Speed. Start first scales Vector
 * once by the per-axis multipliers and turns the object toward TargetPoint if one is set.
 */
using UnityEngine;

public class SimpleTranslate : MonoBehaviour {
    public float Speed = 1.0f;
    public Vector3 Vector = new Vector3();
    public float XMultiplier = 0.0f;
    public float YMultiplier = 0.0f;
    public float ZMultiplier = 0.0f;

    public Vector3 TargetPoint;

    void Start(){
        // For example, Vector (1,0,2) with multipliers (1,0,3) becomes (1,0,6); the default zero
        // multipliers leave no motion at all.
        Vector = new Vector3(Vector.x * XMultiplier, Vector.y * YMultiplier, Vector.z * ZMultiplier);
        if (TargetPoint != Vector3.zero) {
            transform.LookAt(TargetPoint);
        }
    }

    void Update() {
        gameObject.transform.Translate(Vector * Time.deltaTime * Speed);
    }
}
