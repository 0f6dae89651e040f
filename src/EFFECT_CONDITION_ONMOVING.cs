/*
 * Builds an on-moving buff with InverseCondition passed through and this effect's duration;
 * CheckChild runs before the buff is processed.
 */
using UnityEngine;

public class EFFECT_CONDITION_ONMOVING : UnitDurationalSkillEffect
{
    public bool InverseCondition = false;

	protected override void PreProcessBuff (Buff buff)
	{
		CheckChild();
	}
	protected override Buff CreateBuff ()
	{
        Buff_OnMoving bff = new Buff_OnMoving(this.duration, InverseCondition);
		bff.TheEffect = this;
		return bff;
	}
}
