/*
 * How a bonus is applied: absolute, relative, or per percent of missing health.
 */
using UnityEngine;

public enum BonusType
{
	ABSOLUTE,
	RELATIVE,
	PER_PERCENTMISSINGHEALTH
}
