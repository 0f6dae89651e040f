/*
 * Formation attack modes with explicit values; NONE is zero.
 */
using UnityEngine;

public enum FormationAttackEnum
{
	NONE = 0,
	Melee = 1,
	Range = 2
}
