/*
 * Marks one formation slot; its transform is cached in Awake, so GetPos and GetTransform need
 * Awake to have run.
 */
using UnityEngine;

public class FormationOccupiedScript : MonoBehaviour {
    private Transform _transform;

    public Vector3 GetPos() {
        return _transform.position;
    }

    void Awake() {
        _transform = gameObject.transform;
    }

    internal Transform GetTransform() {
        return _transform;
    }
}
