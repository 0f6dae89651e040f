/*
 * Who an effect applies to: the targeted reference, self or all units.
 */
using UnityEngine;

public enum EffectTarget 
{
	TARGETEDREFERENCE = 0, 
	SELF = 1,
	ALLUNITS = 2
}
