using UnityEngine;

/// <summary>
/// Melee formations fight through MeleeEngagement, which ticks the damage; the behaviour only
/// marks the formation's class.
/// </summary>
public class MeleeTypeBehavior : FormationCombatBehavior
{
	public MeleeTypeBehavior(Formation f) : base(f)
	{
		_cooldown = 0f;
	}
}
