/*
 * Per-tile list of formation objects, filled and pruned by TileDetector raycasts.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileFormations : MonoBehaviour {	
	public List<GameObject> Formations;	
}
