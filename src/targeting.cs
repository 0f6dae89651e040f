/*
 * Target choices for cards and skills, and unit filters for effects.
 */
using UnityEngine;

/// <summary>
/// Trailing comments give each member's implicit value and the input it takes: a position, a unit
/// or a point. SPAWNING_RIFT needs both a unit and a Vector3, so inserting a member shifts the
/// later values.
/// </summary>
public enum Targeting
{
	TARGET_NONE,//0
	TARGET_POSITION,//1 the pos
	TARGET_POSITION_AROUNDBASE,//2 the pos
	TARGET_FORMATION_FRIENDLY,//3 the unit
	TARGET_FORMATION_FRIENDLY_BUTSELF,//4 the unit
	TARGET_FORMATION_HOSTILE,//5 the unit
	TARGET_FORMATION_HOSTILE_COSTABV5,//6 the unit
	TARGET_FORMATION_SELFARMY,//7 the unit
    TARGET_FORMATION_SPAWNING_RIFT,//8 needs the unit and Vector3
    TARGET_FORT_SPAWNING_CAPTUREPOINT,//9 the point
    TARGET_FORMATION_HOSTILE_COSTBEL3,//10 the unit
    TARGET_FORMATIONANDBUILDING_HOSTILE,     //11 the unit
	TARGET_POSITION_INFOW,      //12 the pos
    TARGET_FORMATION_ALL        //13 the unit
};

/// <summary>
/// Unit filters by side, element, or buildings against formations; non-earth and non-fire come
/// last.
/// </summary>
public enum TargetType
{
	UNITS_ALL,
	UNITS_FRIENDLY,
	UNITS_HOSTILE,
    UNITS_FRIENDLY_DARK,
    UNITS_FRIENDLY_LIGHT,
    UNITS_FRIENDLY_EARTH,
    UNITS_FRIENDLY_FIRE,
    UNITS_FRIENDLY_WATER,
    UNITS_HOSTILE_BUILDINGS,
    UNITS_HOSTILE_FORMATIONS,
    UNITS_FRIENDLY_FORMATIONS,
    UNITS_BUILDINGS,
    UNITS_FRIENDLY_NONEARTH,
    UNITS_FRIENDLY_NONFIRE
}
