using UnityEngine;

/// <summary>
/// Feedback tags raised on formations during combat; None is zero.
/// </summary>
public enum FormationFeedbackEnum
{
	None,
	Invulnerable,
	Spell_Immune,
	Damage_Resist,
	FlankCharge,
	RearCharge,
	Heal_Negate,
	Convert,
	Dodge,
	Charge_Bonus,
	Friendly_Reinforcement,
    /// <summary>
    /// Reinforcement and destruction feedback sits among the combat effects, so these values come
    /// from declaration order alone.
    /// </summary>
    Friendly_Destroyed,
    Hostile_Destroyed,
	MeleeFinisher,
	Ambush,
	Damage_Absorb
}
