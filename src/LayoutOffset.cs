/*
 * Turns this object's children into runtime formation slots. CreateFormationPositions builds a
 * holder under the given transform, with one FormationOccupiedScript object per child, and returns
 * them in child order.
 */
using UnityEngine;

public class LayoutOffset : MonoBehaviour {
    public UnitCountDetails[] SizeDetails;

    public void Awake() {

        // This only logs the mismatch; slot creation still goes ahead and never reads SizeDetails.
        if (SizeDetails.Length != transform.childCount) {
            Debug.LogError("LayoutOffset: PositionOffset.Length != transform.childCount");
            return;
        }
    }

    public FormationOccupiedScript[] CreateFormationPositions(Transform parentTransform) {
        GameObject parentObject = new GameObject("Formation Positions");
        parentObject.transform.position = parentTransform.position;
        parentObject.transform.rotation = parentTransform.rotation;
        parentObject.transform.parent = parentTransform;

        FormationOccupiedScript[] positions = new FormationOccupiedScript[transform.childCount];

        for (int i = 0; i < transform.childCount; i++) {
            GameObject go = new GameObject("Pos: " + i);
            FormationOccupiedScript fos = go.AddComponent<FormationOccupiedScript>();
            go.transform.parent = parentObject.transform;
            go.transform.localPosition = transform.GetChild(i).localPosition;
            // The template's local rotation is assigned as a world rotation, so the slots do not
            // turn with the parent's rotation.
            go.transform.rotation = transform.GetChild(i).localRotation;
            
            positions[i] = fos;
        }
        return positions;
    }
}
