/*
 * Attack categories; All sits at zero ahead of Melee and Range.
 */
using UnityEngine;

public enum AttackType
{
	All,
	Melee,
	Range,
}
