/*
 * Whether a hand modifier affects every card or one random card.
 */
using UnityEngine;

public enum ModCardHandEnum
{
	AffectAll,
	AffectRandomOne
}
