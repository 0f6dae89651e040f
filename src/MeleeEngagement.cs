/*
 * Runs a melee fight as one-way pairings, each an attacker hitting a defender. InitCombat opens
 * with a pairing in each direction and ReinforceCombat adds attackers. Once per second, Update
 * computes and applies damage, applies fear morale loss, then drops pairings whose side died or
 * drifted apart. Freed formations either turn on whoever still attacks them or leave melee, and
 * the component destroys its object when no pairings remain.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One direction of a melee link. Building it wires both formations into melee, and removal must go
/// through NotifyPairingRemoval so both buff agents see the disengage.
/// </summary>
public class Pairing
{
	public Formation Attacker;
	public Formation Defender;
	public AttackerPositioning Positioning;
	public float HeightOverDefender;
	
	public Pairing (Formation attacker, Formation defender, AttackerPositioning pos)
	{
		Attacker = attacker;
		Defender = defender;
		Positioning = pos;
		
		HeightOverDefender = attacker.GetPosition().y - defender.GetPosition().y;
		
		// This clears both charge bonuses, so any bonus must be granted after the pairing exists,
		// as ProcessCharge does in InitCombat.
		attacker.SetChargeBonus(false);
		defender.SetChargeBonus(false);

		attacker.PConfig.SetFormationTarget(defender,true);

		attacker.PConfig.TheBuffAgent.OnMeleeEngaged(Defender, MeleeEngageRoles.Attacker);
		defender.PConfig.TheBuffAgent.OnMeleeEngaged(Attacker, MeleeEngageRoles.Defender);
	}
	
	public void NotifyPairingRemoval()
	{
		Attacker.PConfig.TheBuffAgent.OnMeleeDisengaged(Defender);
		Defender.PConfig.TheBuffAgent.OnMeleeDisengaged(Attacker);
	}
}

public class MeleeEngagement : MonoBehaviour
{
	private const float _combatTick = 1f;
	private const float chargeBonusMultiplier = 3f;

	public List<Pairing> Pairings;

	private float _startTime;
	/// <summary>
	/// Indexed in step with Pairings, so it is valid only from ComputeDamage to ProcessDamage of
	/// the same tick.
	/// </summary>
	private float[] _formationDamageReceived;
	private List<Formation> _formationsToFree;
	
	void Awake()
	{
		Pairings = new List<Pairing>();
		_formationsToFree = new List<Formation>();
	}
	
	void Start()
	{}


	void Update()
	{
		// Ticks once per second. After Destroy, the start time is set to infinity so no further
		// tick runs before Unity removes the object at the end of the frame.
		if(_startTime + _combatTick < Time.time)
		{
			ComputeDamage();
			ProcessDamage();
			ProcessMorale();
			ReleaseDeadEscapedFormations();

			if(Pairings.Count == 0)
			{
				Destroy(gameObject);
				_startTime = float.PositiveInfinity;
			}
			else
				_startTime = Time.time;
		}
	}

	private void ReleaseDeadEscapedFormations()
	{
		_formationsToFree.Clear();
		// Walks backwards so removals don't shift entries still to visit. A fallen side's partner
		// is queued to be freed, and a separation over 15 units (225 squared) frees both sides.
		for(int i = Pairings.Count - 1; i >= 0; i--)
		{
			if(Pairings[i].Defender.IsEliminated())
			{
				if(!_formationsToFree.Contains(Pairings[i].Attacker))
					_formationsToFree.Add(Pairings[i].Attacker);
				RemovePairing(Pairings[i]);
			}
			else if(Pairings[i].Attacker.IsEliminated())
			{
				if(!_formationsToFree.Contains(Pairings[i].Defender))
					_formationsToFree.Add(Pairings[i].Defender);
				RemovePairing(Pairings[i]);
			}
			else if((Pairings[i].Attacker.GetPosition() - Pairings[i].Defender.GetPosition()).sqrMagnitude > 225f)  // escaped
			{
				if(!_formationsToFree.Contains(Pairings[i].Attacker))
					_formationsToFree.Add(Pairings[i].Attacker);
				if(!_formationsToFree.Contains(Pairings[i].Defender))
					_formationsToFree.Add(Pairings[i].Defender);
				RemovePairing(Pairings[i]);
			}
		}
		HandleFormationsToFree();
	}

	public void RemoveFormationFromEngagement(Formation formation, bool isTransitingToOtherEngagement)
	{
		_formationsToFree.Clear();
		for(int i = Pairings.Count - 1; i >= 0; i--)
		{
			if(Pairings[i].Defender == formation)
			{
				if(!_formationsToFree.Contains(Pairings[i].Attacker))
					_formationsToFree.Add(Pairings[i].Attacker);
				RemovePairing(Pairings[i]);
			}
			else if(Pairings[i].Attacker == formation)
			{
				if(!_formationsToFree.Contains(Pairings[i].Defender))
					_formationsToFree.Add(Pairings[i].Defender);
				RemovePairing(Pairings[i]);
			}
		}

		if(!isTransitingToOtherEngagement)
		{
			formation.PConfig.SetFormationTarget(null,false);
			formation.OnMeleeEngaged(null,null);
		}
		
		HandleFormationsToFree();
	}

	private void HandleFormationsToFree()
	{
		// A live queued formation that still defends in some pairing answers its first found
		// attacker with a counter pairing (added once) and targets it. One that neither defends
		// nor attacks here has its target and melee link cleared.
		for(int i = _formationsToFree.Count - 1; i >= 0; i--)
		{
			bool freed = true;
			for(int j = 0; j < Pairings.Count; j++)
			{
				if(Pairings[j].Defender == _formationsToFree[i] && !_formationsToFree[i].IsEliminated())
				{
					freed = false;
					AttackerPositioning pos2 = GetPositioning(_formationsToFree[i], Pairings[j].Attacker);
					if(!Pairings.Exists(p => p.Attacker == _formationsToFree[i] && p.Defender == Pairings[j].Attacker))
						Pairings.Add(new Pairing(_formationsToFree[i], Pairings[j].Attacker, pos2));
					
					_formationsToFree[i].UpdateTargetFormation(Pairings[j].Attacker);
					_formationsToFree[i].PConfig.SetFormationTarget(Pairings[j].Attacker,true);
					break;
				}
			}

			if(freed && !Pairings.Exists(p => p.Attacker == _formationsToFree[i]))
			{
				_formationsToFree[i].UpdateTargetFormation(null);
				_formationsToFree[i].PConfig.SetFormationTarget(null,false);
				_formationsToFree[i].OnMeleeEngaged(null, null);
			}
		}
	}

	private void RemovePairing(Pairing pair)
	{
		pair.NotifyPairingRemoval();
		Pairings.Remove(pair);
	}

	private void ProcessDamage()
	{
		for(int i = 0; i < Pairings.Count; i++)
		{
			if(!Pairings[i].Defender.IsEliminated())
			{
				// Only live defenders take damage, and only from attackers that can attack and had
				// a positive amount computed this tick.
				if(Pairings[i].Attacker.CanAttack() && _formationDamageReceived[i] > 0)
				{
					InflictHealthDamage(Pairings[i].Attacker, Pairings[i].Defender, _formationDamageReceived[i]);
					GameUtil.Log(Pairings[i].Attacker.gameObject.name + " deals " + _formationDamageReceived[i] + " damage to " + Pairings[i].Defender.gameObject.name);
				}

				if(Pairings[i].Defender.PConfig.TheFormationStats.TheTraits.IsUndead)
					Pairings[i].Attacker.AddUndeadMeleeTick();
			}
		}
	}

	private void ProcessMorale()
	{
		for(int i = 0; i < Pairings.Count; i++)
		{
			// Fear costs the defender 1 morale per tick for each feared attacker paired with it.
			if(Pairings[i].Attacker.PConfig.TheBuffAgent.HasFear())
				Pairings[i].Defender.TakeMoraleDamage(1f);
		}
	}
	
	private void ComputeDamage()
	{
		// Reallocated when pairings were added or removed since the last tick, so indices match
		// the current list.
		if(_formationDamageReceived == null || _formationDamageReceived.Length != Pairings.Count)
			_formationDamageReceived = new float[Pairings.Count];
		
		for(int i = 0; i < Pairings.Count; i++)
		{
			// Attackers with an ongoing player task deal nothing this tick and keep their own
			// target.
			if(!Pairings[i].Attacker.HasOnGoingPlayerTask())
			{
				// Uses the same height rule as siege fire and the height stored at pairing time.
				// 2.3 units above gives (int)4.6 = 4, so ×1.4.
				float heightBonus = 1 + ((int)(Pairings[i].HeightOverDefender * 2) / 10.0f);
				heightBonus = Mathf.Max(heightBonus, 1);

				_formationDamageReceived[i] = GetFormationAttack(Pairings[i].Attacker) * heightBonus;

				Pairings[i].Attacker.UpdateTargetFormation(Pairings[i].Defender);
				Pairings[i].Attacker.PConfig.SetFormationTarget(Pairings[i].Defender,true);
			}
			else
				_formationDamageReceived[i] = 0f;
		}
	}
	
	public void InitCombat(Formation initiator, Formation receiver)
	{
		bool hasInstantDeath = false;

		// A formation with instant death on melee engagement is killed on contact, and then no
		// pairings are made at all.
		if(initiator.TheInstantDeathCondition == InstDeathConditionalEnum.OnMeleeEngaged)
		{
			initiator.KillUnits(null, 99, null);
			hasInstantDeath = true;
		}
		if(receiver.TheInstantDeathCondition == InstDeathConditionalEnum.OnMeleeEngaged)
		{
			receiver.KillUnits(initiator,99, null);
			hasInstantDeath = true;
		}

		if(!hasInstantDeath)
		{
			AttackerPositioning pos1 = GetPositioning(initiator, receiver);
			Pairings.Add(new Pairing(initiator, receiver, pos1));
			// The receiver strikes back with Normal positioning, and the pairings come before
			// ProcessCharge so their constructors cannot clear the bonus it grants.
			Pairings.Add(new Pairing(receiver, initiator, AttackerPositioning.Normal));
			_startTime = Time.time;
			
			ProcessCharge(initiator, receiver, pos1, true);
			
			initiator.OnMeleeEngaged(this, receiver);
			receiver.OnMeleeEngaged(this, initiator);
		}
	}
	
	private void ProcessCharge(Formation attacker, Formation defender,  AttackerPositioning positioning, bool canRetaliate)
	{
		if(defender.PConfig.IsStaticFormation)
			return;

		switch(positioning)
		{
			case AttackerPositioning.Normal:
			{
				// A head-on clash lets both sides earn a charge bonus. Positionings other than
				// Normal and Flank do nothing.
				VerifyChargeBonus(attacker);
				VerifyChargeBonus(defender);
				break;
			}
			case AttackerPositioning.Flank:
			{
				// The 25-morale flank hit lands only the first time a given attacker flanks this
				// defender.
				if(!defender.FlankingFormations.Contains(attacker)) 
				{
					defender.PConfig.SetFormationFeedback(FormationFeedbackEnum.FlankCharge);
					defender.TakeMoraleDamage(25f);
					defender.FlankingFormations.Add(attacker);
				}
				VerifyChargeBonus(attacker);
				break;
			}
		}
	}

	private void VerifyChargeBonus(Formation formation)
	{
		// Example: a charging formation with max speed 6 needs a current speed above 3.
		if(formation.IsCharging() && formation.GetCurrentSpeed() > 0.5f * formation.GetMaxSpeed())
			formation.SetChargeBonus(true);
	}
	
	public void ReinforceCombat(Formation attacker, Formation defender)
	{
		if(defender != null)
		{
			if(attacker.TheInstantDeathCondition == InstDeathConditionalEnum.OnMeleeEngaged)
			{
				attacker.KillUnits(null, 99, null);
			}
			else
			{
				// The boost runs before the new pairing is added, so only same-team formations
				// already attacking here gain it, once per pairing. The reinforcer gets no counter
				// pairing, and the tick clock is not reset.
				BoostFriendlyMorale(attacker);
				AttackerPositioning pos = GetPositioning(attacker, defender);
				Pairings.Add(new Pairing(attacker, defender, pos));
				ProcessCharge(attacker, defender, pos, false);
				attacker.OnMeleeEngaged(this, defender);
			}
		}
	}
	
	private void BoostFriendlyMorale(Formation reinforcingFormation)
	{
		for(int i = 0; i < Pairings.Count; i++)
		{
			if(Pairings[i].Attacker.GetTeam() == reinforcingFormation.GetTeam())
			{
				Pairings[i].Attacker.PConfig.SetFormationFeedback(FormationFeedbackEnum.Friendly_Reinforcement);
				Pairings[i].Attacker.PConfig.RecoverMorale(10f);
			}
		}
	}
	
	public static AttackerPositioning GetPositioning(Formation attacker, Formation defender)
	{
		if(defender.PConfig.IsStaticFormation)
			return AttackerPositioning.Normal;

		// Normal means the attacker lies within 60° of the defender's facing (cos > 0.5), and
		// anything wider counts as Flank. An attacker straight to the side gives cos 0, so Flank.
		// Coincident positions can't be normalized and count as Normal.
		Vector3 defenderForward = defender.gameObject.transform.TransformDirection(Vector3.forward);
		Vector3 defenderAttacker = attacker.GetPosition() - defender.GetPosition();
		if(defenderAttacker.sqrMagnitude == 0)
			return AttackerPositioning.Normal;
		
		// dot product
		float cosAlpha = Vector3.Dot(defenderForward.normalized, defenderAttacker.normalized);
		
		if(cosAlpha > 0.5)
			return AttackerPositioning.Normal;
		else
			return AttackerPositioning.Flank;
	}

	private void InflictHealthDamage(Formation attacker, Formation defender, float amount)
	{
		int dodgeChance = defender.PConfig.TheBuffAgent.GetDodge();
		if(dodgeChance > 0 && Random.Range(0,100) < dodgeChance)
		{
			defender.PConfig.SetFormationFeedback(FormationFeedbackEnum.Dodge);
			return;
		}
		
		float damage = amount;
		damage *= attacker.GetFormationPropertyConfig().TheBuffAgent.GetDamageMultiplier(defender);
		
		bool isCritical = false;
		// A crit needs a counterable defender plus one of these: an attacker that counters all, a
		// sword unit against mounts, or a mount unit against ranged units.
		if(defender.CanBeCountered())
		{
			if(attacker.CanCounterAll())
			{
				isCritical = FormationCombatBehavior.hasInflictCritical();
			}
			else if(attacker.PConfig.GetFormationType() == FormationClass.Sword)
			{
				if(defender.PConfig.GetFormationType() == FormationClass.Mount)
					isCritical = FormationCombatBehavior.hasInflictCritical();
			}
			else if(attacker.PConfig.GetFormationType() == FormationClass.Mount
			         && defender.PConfig.GetFormationType() == FormationClass.Range)
			{
				isCritical = FormationCombatBehavior.hasInflictCritical();
			}
			
		}
		
		if(isCritical)
			damage *= 5.0f;

		// Bulwark checks facing at hit time, not the stored pairing positioning. Example: 100
		// damage with multiplier 1.2 gives 120, a crit makes 600, and bulwark makes 390.
		if (defender.PConfig.TheFormationStats.TheTraits.HasBulwark && GetPositioning(attacker, defender) == AttackerPositioning.Normal)
			damage *= 0.65f;
		
		attacker.DealsDamage(damage);
		defender.TakeCombatDamageFrom(attacker, damage, attacker.TheArmy, isCritical,true);
	}
	
	private float GetFormationAttack(Formation entity)
	{
		// Static formations add no melee attack, and the rest scale with the buff attack speed
		// ratio.
		if(entity.PConfig.IsStaticFormation)
			return 0;

		return entity.GetAttackDamage() * entity.PConfig.TheBuffAgent.AttackSpeedRatio;
	}

	public bool IsAttackingTarget(Formation formation, Formation target)
	{
		for(int i = 0; i < Pairings.Count; i++)
		{
			// Only the first pairing where the formation attacks is checked, so a formation
			// attacking several defenders reports true only for the first one listed.
			if(Pairings[i].Attacker == formation)
			{
				if(Pairings[i].Defender == target)
					return true;
				else
					return false;
			}
		}
		return false;
	}
}
