/*
 * Base for projectiles, giving them a shared world-space TargetPoint.
 */
using UnityEngine;

public class ObjectTranslationBase : MonoBehaviour {
    public Vector3 TargetPoint;
}
