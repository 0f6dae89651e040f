/*
 * Conditions that end an effect: none, morale recovered, or the formation moving.
 */
using UnityEngine;

public enum ExpireCondition 
{ 
	None, 
	MoraleRecovered, 
	FormationMove, 
	NONE = None
}
