/*
 * Card kinds: Spell, which is zero and the default, or Unit.
 */
using UnityEngine;

public enum CardType
{
	Spell,
	Unit,
	Skill = Spell, Effect = Spell
}
