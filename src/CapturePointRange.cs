/*
 * Draws a wire sphere of the given range and colour in the editor, then restores the previous
 * gizmo colour; a range of zero or less draws nothing.
 */
using UnityEngine;

public class CapturePointRange : MonoBehaviour {

    public Color color;
    public float range = 10f;

    void OnDrawGizmos() {
        if (range > 0f) {
            Color c = Gizmos.color;
            Gizmos.color = color;
            Gizmos.DrawWireSphere(transform.position, range);
            Gizmos.color = c;
        }
    }
}
