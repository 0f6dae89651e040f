/*
 * Per-type combat actions built on the base class cooldown. Siege units shoot in two steps: Shoot
 * aims and schedules a delayed SiegeDealDamage call on the property configurator, and that call
 * comes back into DealDamage for area damage. Mounted units switch a movement speed boost on and
 * off with StartCharge and EndCharge.
 */
using UnityEngine;
using System.Collections.Generic;

public class SiegeTypeBehavior : FormationCombatBehavior
{
	private Vector3 attackedPosition;

	public SiegeTypeBehavior(Formation f) : base(f)
	{
		_cooldown = 5.0f;
	}
	
	public void Shoot()
	{
		if(IsOnCooldown())
			return;
		
		TheFormation.gameObject.transform.LookAt(TheFormation.targetFormation.gameObject.transform);
		attackedPosition = TheFormation.targetFormation.GetPosition();
		TheFormation.GetFormationPropertyConfig().SiegePosition(attackedPosition);
		
		// The delay shrinks as attack speed grows. Speed 2 gives 5 / 2 = 2.5 s between shots, with
		// the hit landing at 0.75 × 2.5 = 1.875 s.
		float hitDelay = _cooldown / TheFormation.PConfig.GetAttackProperty().mSpeed.Data;
		TheFormation.GetFormationPropertyConfig().Invoke("SiegeDealDamage", 0.75f * hitDelay);
		_nextAvailableTime = Time.time + hitDelay;
	}
	
	public void DealDamage()
	{
		float arrowDamage = TheFormation.GetAttackDamage() * _cooldown;
		float heightDiff = TheFormation.GetPosition().y - attackedPosition.y;
		// Each half unit of height above the impact point adds 10%, truncated. 3.4 units gives
		// (int)6.8 = 6, so ×1.6, and shooters below the point are clamped to ×1.
		float bonusRatio = 1 + ((int)(heightDiff * 2) / 10.0f);
		bonusRatio = Mathf.Max(bonusRatio, 1);
		arrowDamage *= bonusRatio;
		
		List<Formation> targetsAffected = new List<Formation>();
		EffectManager.Singleton.AddFormationsInAoE(attackedPosition, TheFormation.GetFormationPropertyConfig().TheFormationStats.BlastRadius, TheFormation.GetTeam(), TargetType.UNITS_HOSTILE, ref targetsAffected);
		float totalArrowDamage = 0.0f;
		for(int i = 0; i < targetsAffected.Count; i++)
		{
			Formation target = targetsAffected[i];
			int dodgeChance = target.PConfig.TheBuffAgent.GetDodge();
			// Random.Range with ints returns 0 to 99, so a dodge chance of 30 dodges 30 times in
			// 100.
			if(dodgeChance > 0 && Random.Range(0,100) < dodgeChance)
			{
				target.PConfig.SetFormationFeedback(FormationFeedbackEnum.Dodge);
				continue;
			}

			float damage = arrowDamage * TheFormation.GetFormationPropertyConfig().TheBuffAgent.GetDamageMultiplier(target);
			
			bool isCritical = false;
			// The crit check uses the shooter's current target rather than each target hit, and a
			// crit multiplies damage by 5.
			if(TheFormation.CanCounterAll() && TheFormation.targetFormation.CanBeCountered())
			{
				isCritical = FormationCombatBehavior.hasInflictCritical();
				if(isCritical)
					damage *= 5.0f;
			}

			if (target.PConfig.TheFormationStats.TheTraits.HasBulwark && MeleeEngagement.GetPositioning(TheFormation, target) == AttackerPositioning.Normal)
				damage *= 0.65f;
			
			target.TakeCombatDamageFrom(TheFormation, damage, TheFormation.TheArmy, isCritical,true);
			totalArrowDamage += damage;
			
			// Targets not in melee also lose 2 morale per hit.
			if(target.TheEngagement == null)
				target.TakeMoraleDamage(2f);
		}
		
		TheFormation.DealsDamage(totalArrowDamage);
		TheFormation.GetFormationPropertyConfig().CancelSiege();
	}
	
	public void CancelShoot()
	{
		TheFormation.GetFormationPropertyConfig().CancelInvoke("SiegeDealDamage");
		TheFormation.GetFormationPropertyConfig().CancelSiege();
	}
}

public class MountTypeBehavior : FormationCombatBehavior
{
	public bool HasChargeBonus;

	public MountTypeBehavior(Formation f) : base(f)
	{
		IsCharging = false;
		_cooldown = 10f;
	}

	public bool IsCharging { get; private set; }
	
	public void StartCharge()
	{
		if(IsOnCooldown())
            return;
		
		IsCharging = true;
		// The +1.00 on the speed ratio is undone by EndCharge's -1.00, so the two must stay
		// paired. IsCharging keeps the boost from being removed twice, and the cooldown counts
		// from the start of the charge.
		TheFormation.GetFormationPropertyConfig().TheBuffAgent.ApplyMovSpeedRatioMod(1.00f);
		TheFormation.GetFormationPropertyConfig().UpdateAllStatsFromBuff();
		_nextAvailableTime = Time.time + _cooldown;
	}
	
	public void EndCharge()
	{
		if(!IsCharging)
			return;
		IsCharging = false;
		TheFormation.GetFormationPropertyConfig().TheBuffAgent.ApplyMovSpeedRatioMod(-1.00f);
		TheFormation.GetFormationPropertyConfig().UpdateAllStatsFromBuff();
	}
}
