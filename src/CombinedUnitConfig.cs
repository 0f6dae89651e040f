/*
 * Copies the inspector-assigned combinedUnits array into AvailableList in Awake, so entries can be
 * added or removed without touching the array.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombinedUnitConfig : MonoBehaviour {
    public GameObject[] combinedUnits;
    
    void Awake() {
        AvailableList = new List<GameObject> ();
        foreach (GameObject go in combinedUnits) {
            AvailableList.Add (go);
        }
    }

    public List<GameObject> AvailableList { get; set; }
}
