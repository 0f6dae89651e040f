/*
 * Builds an on-trait buff from RequiredTraits and InverseCondition with this effect's duration;
 * CheckChild runs before the buff is processed.
 */
using UnityEngine;

public class EFFECT_CONDITION_ONTRAIT : UnitDurationalSkillEffect
{
	public Traits RequiredTraits;
    public bool InverseCondition = false;
	
	protected override void PreProcessBuff (Buff buff)
	{
		CheckChild();

	}
	protected override Buff CreateBuff ()
	{
        Buff_OnTrait bff = new Buff_OnTrait(this.duration, RequiredTraits, InverseCondition);
		bff.TheEffect = this;
		return bff;
	}
}
