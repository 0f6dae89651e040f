/*
 * Holds MAX_UNITS (40) position vectors for one formation, all starting at zero.
 */
using UnityEngine;

public class SingleFormation {
    public Vector3[] VectorPos = new Vector3[MAX_UNITS];
    public const int MAX_UNITS = 40;
} //SingleFormation
