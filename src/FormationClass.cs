/*
 * Formation classes, with None last rather than at zero.
 */
using UnityEngine;

public enum FormationClass
{
	Melee,
	Range,
	Mount,
	Magic,
	None,
	MeleeHuman = Melee, Sword = Melee
}
