/*
 * Builds an on-unit-death buff for UnitType within DeathRange, which is infinite unless set;
 * CheckChild runs before the buff is processed.
 */
using UnityEngine;

public class EFFECT_CONDITION_ONUNITDEATH : UnitDurationalSkillEffect
{
    public TargetType UnitType;
    public float DeathRange = Mathf.Infinity;
	
	protected override void PreProcessBuff (Buff buff)
	{
		CheckChild();
	}
	protected override Buff CreateBuff ()
	{
        Buff_OnUnitDeath bff = new Buff_OnUnitDeath(this.duration, UnitType, DeathRange);
		bff.TheEffect = this;
		return bff;
	}
}
