/*
 * Builds an on-out-of-combat buff with this effect's duration; CheckChild runs before the buff is
 * processed.
 */
using UnityEngine;

public class EFFECT_CONDITION_ONOUTOFCOMBAT : UnitDurationalSkillEffect
{

	protected override void PreProcessBuff (Buff buff)
	{
		CheckChild();
	}
	protected override Buff CreateBuff ()
	{
        Buff_OnOutOfCombat bff = new Buff_OnOutOfCombat(this.duration);
		bff.TheEffect = this;
		return bff;
	}
}
