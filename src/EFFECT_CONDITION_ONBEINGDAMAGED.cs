/*
 * Builds an on-being-damaged buff for ApplicableAttackType with this effect's duration; CheckChild
 * runs before the buff is processed.
 */
using UnityEngine;

public class EFFECT_CONDITION_ONBEINGDAMAGED : UnitDurationalSkillEffect
{
	public AttackType ApplicableAttackType;
	
	protected override void PreProcessBuff (Buff buff)
	{
		CheckChild();
	}
	protected override Buff CreateBuff ()
	{
        Buff_OnBeingDamage bff = new Buff_OnBeingDamage(this.duration, ApplicableAttackType);
		bff.TheEffect = this;
		return bff;
	}
}
