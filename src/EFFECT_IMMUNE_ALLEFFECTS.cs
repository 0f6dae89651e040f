/*
 * Builds an immune-to-all-effects buff lasting this effect's duration, linked back to it.
 */
using UnityEngine;

public class EFFECT_IMMUNE_ALLEFFECTS : UnitDurationalSkillEffect
{
	protected override Buff CreateBuff ()
	{
        Buff_ImmuneAllEffects bff = new Buff_ImmuneAllEffects(this.duration);
		bff.TheEffect = this;
		return bff;
	}
}
