/*
 * Conditions that cap damage: none, or a nearby friendly fire unit.
 */
using UnityEngine;

public enum MaxDamageConditionEnum
{
	None,
	NearbyFriendlyFireUnit,
}
