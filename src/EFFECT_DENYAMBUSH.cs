/*
 * Builds a deny-ambush buff lasting this effect's duration, linked back to it.
 */
using UnityEngine;

public class EFFECT_DENYAMBUSH : UnitDurationalSkillEffect
{
	protected override Buff CreateBuff ()
	{
        Buff_DenyAmbush bff = new Buff_DenyAmbush(this.duration);
		bff.TheEffect = this;
		return bff;
	}
}
