/*
 * Builds an on-dealing-damage buff for ApplicableAttackType with this effect's duration;
 * CheckChild runs before the buff is processed.
 */
using UnityEngine;

public class EFFECT_CONDITION_ONDEALINGDAMAGE : UnitDurationalSkillEffect
{
	public AttackType ApplicableAttackType;
	
	protected override void PreProcessBuff (Buff buff)
	{
		CheckChild();
	}
	protected override Buff CreateBuff ()
	{
        Buff_OnDealingDamage bff = new Buff_OnDealingDamage(this.duration, ApplicableAttackType);
		bff.TheEffect = this;
		return bff;
	}
}
