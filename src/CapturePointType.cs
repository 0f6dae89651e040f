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
	FORMATION_HEAL,
	NORMAL = PERIODIC_DAMAGE, OBJECTIVE = PERIODIC_DAMAGE, CONTROL_POINT = PERIODIC_DAMAGE, TRIFECTA = PERIODIC_DAMAGE
}
