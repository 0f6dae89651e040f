/*
 * Draws the skinned mesh's shared bounds as a yellow wire cube in the editor, and logs their
 * centre and size each time gizmos are drawn.
 */
using UnityEngine;

public class DrawBoundingBox : MonoBehaviour {
    void OnDrawGizmos() {
        SkinnedMeshRenderer sr = GetComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
        Gizmos.color = Color.yellow;

        if (sr != null) {
            Debug.Log("Center: " + sr.sharedMesh.bounds.center);
            Debug.Log("Size: " + sr.sharedMesh.bounds.size);
            Gizmos.DrawWireCube(sr.sharedMesh.bounds.center, sr.sharedMesh.bounds.size);
        }
    }
}
