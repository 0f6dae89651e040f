/*
 * Effects a capture point can grant, from damage and mana to vision and healing.
 */
using UnityEngine;

public enum CapturePointType
{
	PERIODIC_DAMAGE,
	BULK_DAMAGE,
	MANA_CRYSTAL,
	TEAM_HEALTH_HEAL,
	VISION,
	FORMATION_HEAL
}
