/*
 * What an effect takes as input: a formation or a position.
 */
using UnityEngine;

public enum EffectInputType
{
	FORMATION = 0,
	POSITION = 1
}
