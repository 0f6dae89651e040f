using UnityEngine;

/// <summary>
/// Ranged formations hit their current target once per shot cycle. The cycle is the unit's
/// RangeAttackTick divided by its attack speed, the same wait FormationWaitRangeCooldown keeps.
/// </summary>
public class RangeTypeBehavior : FormationCombatBehavior
{
	public RangeTypeBehavior(Formation f) : base(f)
	{
		_cooldown = Mathf.Max(f.PConfig.TheFormationStats.RangeAttackTick, 1.0f);
	}

	public void Shoot()
	{
		Formation target = TheFormation.targetFormation;
		if(target == null || IsOnCooldown())
			return;

		TheFormation.gameObject.transform.LookAt(target.gameObject.transform);
		TheFormation.PConfig.SetFormationTarget(target, false);

		float speed = Mathf.Max(TheFormation.PConfig.GetAttackProperty().mSpeed.Data, 0.1f);
		_nextAvailableTime = Time.time + _cooldown / speed;

		int dodgeChance = target.PConfig.TheBuffAgent.GetDodge();
		if(dodgeChance > 0 && Random.Range(0,100) < dodgeChance)
		{
			target.PConfig.SetFormationFeedback(FormationFeedbackEnum.Dodge);
			return;
		}

		// Attack is damage per second, so one shot carries a whole cycle's worth: attack 4 with a
		// 3 s tick hits for 12.
		float damage = TheFormation.GetAttackDamage() * _cooldown;
		damage *= TheFormation.PConfig.TheBuffAgent.GetDamageMultiplier(target);

		bool isCritical = false;
		if(TheFormation.CanCounterAll() && target.CanBeCountered())
		{
			isCritical = FormationCombatBehavior.hasInflictCritical();
			if(isCritical)
				damage *= 5.0f;
		}

		if (target.PConfig.TheFormationStats.TheTraits.HasBulwark && MeleeEngagement.GetPositioning(TheFormation, target) == AttackerPositioning.Normal)
			damage *= 0.65f;

		TheFormation.DealsDamage(damage);
		target.TakeCombatDamageFrom(TheFormation, damage, TheFormation.TheArmy, isCritical, true);
	}
}
