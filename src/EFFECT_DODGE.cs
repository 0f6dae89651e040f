/*
 * Builds a dodge buff from the duration and DodgeChance, which defaults to 0, linked back to this
 * effect.
 */
using UnityEngine;

public class EFFECT_DODGE : UnitDurationalSkillEffect
{
	#region variables
	public int DodgeChance = 0;

	#endregion
	
	protected override Buff CreateBuff ()
	{
        Buff_Dodge bff = new Buff_Dodge(this.duration, DodgeChance);
		bff.TheEffect = this;
		return bff;
	}
}
