/*
 * Lets the owning formation absorb damage for other formations that are inside a sphere around it.
 * A formation entering the sphere gets TransferDamage registered as a damage sink, and a formation
 * leaving gets it unregistered. TransferDamage then deals the damage to the owner, scaled when the
 * owner has the required traits. A non-positive area becomes infinity, and then ApplyBuff and
 * RemoveBuff do nothing beyond the base slot reset.
 */
using UnityEngine;

public class Buff_Taunt_DamageSink : Buff
{
	private ContactTrigger _trigger;
	private float _areaOfEffect;
	private GameObject _sphereTrigger;
	private float _actualDamageRatio;
	private Traits _requiredTraits;

	public Buff_Taunt_DamageSink(float duration, float areaOfEffect, float damageReductionRatio, Traits requiredTraits) 
	{
		Duration = duration;

		_areaOfEffect = areaOfEffect;
		if (_areaOfEffect <= 0)
		{
			_areaOfEffect = float.PositiveInfinity;
		}
		// This is a multiplier, not a subtraction: a ratio of 0.4 turns 100 transferred damage
		// into 40.
		_actualDamageRatio = damageReductionRatio;
		_requiredTraits = requiredTraits;
	}

	public override void ApplyBuff()
	{
		if (_areaOfEffect == float.PositiveInfinity)
		{
			// Don't need to support InfiniteTaunt
			return;
		}
		else
		{
			GameObject go = GameUtil.CreateGameObjectByPrefabPath("Common/Terrain Triggers/SphereTrigger");
			if (go == null)
			{
				Debug.LogError("Buff_Taunt_DamageSink unable to instantiate sphere trigger");
				return;
			}
			go.transform.position = TheBuffAgent.GetFormation().gameObject.transform.position;
			GameUtil.AssignChildParent(go, TheBuffAgent.GetFormation().gameObject);
			_trigger = go.GetComponent(typeof(ContactTrigger)) as ContactTrigger;
			// The radius has the same 0.1 floor as the aura.
			_trigger.SphereRadius = Mathf.Max(0.1f, _areaOfEffect);
			_trigger.DurationToShutDown = float.PositiveInfinity;
			_trigger.OnEnter += RegisterDamageSink;
			_trigger.OnExit += UnregisterDamageSink;
		}
	}

	public override void RemoveBuff()
	{
		base.RemoveBuff();

		if (_areaOfEffect == float.PositiveInfinity)
		{
			return;
		}
		else
		{
			_trigger.ShutdownTrigger();
		}
	}

	public void RegisterDamageSink(Formation triggeringFormation, ContactTrigger ct)
	{
        if (triggeringFormation != TheBuffAgent.GetFormation())
        {
			// Register the Sink function
			triggeringFormation.RegisterDamageSink(TransferDamage);
		}
	}

	public void UnregisterDamageSink(Formation triggeringFormation, ContactTrigger ct)
	{
		if (triggeringFormation != TheBuffAgent.GetFormation())
		{
			// Unregister the Sink function
			triggeringFormation.UnregisterDamageSink(TransferDamage);
		}
	}

	public void TransferDamage(Formation attacker, float damage, Army army, ElementEnum element)
	{
		Formation formation = TheBuffAgent.GetFormation();
		// The traits are checked on the owner, not on the attacker. Without them the full damage
		// passes through unscaled.
		if (formation.PConfig.TheFormationStats.TheTraits.Contains(_requiredTraits))
		{
			// Calculation of actual damage to be dealt to the source
			damage *= _actualDamageRatio;
		}

		formation.TakeCombatDamageFrom(attacker, damage, army, false, false, element);
	}
}
