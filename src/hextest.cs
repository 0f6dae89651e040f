/*
 * Draws two blue six-spoke hex markers in the scene view whenever gizmos are drawn, one at the
 * origin and one a unit along x.
 */
using UnityEngine;

public class hextest : MonoBehaviour {

	void OnDrawGizmos () 
    {
        Gizmos.color = Color.blue;

        DrawHex(Vector3.zero);
        DrawHex(new Vector3(1, 0, 0));

	}

    void DrawHex(Vector3 pos)
    {
        float height = 0.5f;
        float width = 0.25f;
        // Every spoke is 0.5 long: the diagonal offset (√3/4 ≈ 0.433, 0.25) has length sqrt(0.1875
        // + 0.0625) = 0.5, so the six spokes sit 60 degrees apart.
        float diagonalHeight = Mathf.Sqrt(3) / 2;
        float diagonalWidth = diagonalHeight * 0.5f;

        Gizmos.DrawLine(pos, pos + new Vector3(0, 0, height));
        Gizmos.DrawLine(pos, pos + new Vector3(0, 0, -height));

        Gizmos.DrawLine(pos, pos + new Vector3(diagonalWidth, 0, width));
        Gizmos.DrawLine(pos, pos + new Vector3(diagonalWidth, 0, -width));

        Gizmos.DrawLine(pos, pos + new Vector3(-diagonalWidth, 0, width));
        Gizmos.DrawLine(pos, pos + new Vector3(-diagonalWidth, 0, -width));
    }
}
