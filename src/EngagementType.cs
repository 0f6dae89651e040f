/*
 * Engagement kinds between formations: none, melee, ranged or siege.
 */
using UnityEngine;

public enum EngagementType
{
	None,
	EngagementMelee,
	EngagementRanged,
	EngagementSiege,
	EngagementRange = EngagementRanged
}
