/*
 * Builds a divine-shield buff with this effect's duration; CheckChild runs before the buff is
 * processed.
 */
using UnityEngine;

public class EFFECT_DIVINESHIELD : UnitDurationalSkillEffect
{
	
	protected override void PreProcessBuff (Buff buff)
	{
		CheckChild();
	}
	protected override Buff CreateBuff ()
	{
        Buff_DivineShield bff = new Buff_DivineShield(this.duration);
		bff.TheEffect = this;
		return bff;
	}
}
