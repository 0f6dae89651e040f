/*
 * Builds an invulnerable buff lasting this effect's duration, linked back to it.
 */
using UnityEngine;

public class EFFECT_INVULNERABLE : UnitDurationalSkillEffect
{
	protected override Buff CreateBuff ()
	{
        Buff_Invulnerable bff = new Buff_Invulnerable(this.duration);
		bff.TheEffect = this;
		return bff;
	}
}
