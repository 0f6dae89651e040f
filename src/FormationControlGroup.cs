/*
 * Holds an ordered list of transforms marking a formation group's positions.
 */
using UnityEngine;
using System.Collections.Generic;

public class FormationControlGroup : MonoBehaviour {
	public List<Transform> FormationPositions = new List<Transform>();
}
