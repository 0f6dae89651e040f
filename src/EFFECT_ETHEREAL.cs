/*
 * Builds an ethereal buff lasting this effect's duration, linked back to it.
 */
using UnityEngine;

public class EFFECT_ETHEREAL : UnitDurationalSkillEffect
{
	protected override Buff CreateBuff ()
	{
        Buff_Ethereal bff = new Buff_Ethereal(this.duration);
		bff.TheEffect = this;
		return bff;
	}
}
