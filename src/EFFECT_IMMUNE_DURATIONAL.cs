/*
 * Builds an immune-to-durational buff lasting this effect's duration, linked back to it.
 */
using UnityEngine;

public class EFFECT_IMMUNE_DURATIONAL : UnitDurationalSkillEffect
{
	protected override Buff CreateBuff ()
	{
        Buff_ImmuneDurational bff = new Buff_ImmuneDurational(this.duration);
		bff.TheEffect = this;
		return bff;
	}
}
