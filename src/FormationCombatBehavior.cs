using UnityEngine;

/// <summary>
/// Base of the per-class combat behaviours a formation gets from its FormationClass. Subclasses
/// set _cooldown and move _nextAvailableTime forward when they act.
/// </summary>
public abstract class FormationCombatBehavior
{
	// Percent chance that a counter hit lands as a critical.
	private const int _criticalChance = 25;

	protected float _cooldown;
	protected float _nextAvailableTime;

	public Formation TheFormation { get; private set; }

	protected FormationCombatBehavior(Formation f)
	{
		TheFormation = f;
		_nextAvailableTime = 0f;
	}

	public bool IsOnCooldown()
	{
		return Time.time < _nextAvailableTime;
	}

	/// <summary>
	/// Rolled only for hits that counter their target; a critical multiplies the damage.
	/// </summary>
	public static bool hasInflictCritical()
	{
		return Random.Range(0, 100) < _criticalChance;
	}
}
