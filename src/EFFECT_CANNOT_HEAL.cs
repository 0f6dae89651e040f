/*
 * Builds a cannot-heal buff lasting this effect's duration, linked back to the effect.
 */
using UnityEngine;

public class EFFECT_CANNOT_HEAL : UnitDurationalSkillEffect
{
	protected override Buff CreateBuff ()
	{
        Buff_CannotHeal bff = new Buff_CannotHeal(this.duration);
		bff.TheEffect = this;
		return bff;
	}
}
