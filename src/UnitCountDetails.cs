/*
 * Serializable position offset and radius for one formation size, shown in the inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class UnitCountDetails {
    public Vector3 FormationPositionOffset = new Vector3();
    public float FormationRadius = 0.0f;
} // UnitCountDetails
