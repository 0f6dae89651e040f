/*
 * Builds a melee-resist buff lasting this effect's duration, linked back to it.
 */
using UnityEngine;

public class EFFECT_MELEERESIST : UnitDurationalSkillEffect
{
	protected override Buff CreateBuff ()
	{
        Buff_MeleeResist bff = new Buff_MeleeResist(this.duration);
		bff.TheEffect = this;
		return bff;
	}
}
