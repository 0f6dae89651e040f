/*
 * Builds a fear buff lasting this effect's duration, linked back to it.
 */
using UnityEngine;

public class EFFECT_FEAR : UnitDurationalSkillEffect
{

	protected override Buff CreateBuff ()
	{
        Buff_Fear bff = new Buff_Fear(this.duration);
		bff.TheEffect = this;
		return bff;
	}
}
