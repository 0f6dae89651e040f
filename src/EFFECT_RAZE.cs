/*
 * Builds a raze buff lasting this effect's duration, linked back to it.
 */
using UnityEngine;

public class EFFECT_RAZE : UnitDurationalSkillEffect
{
	
    #region Method

	protected override Buff CreateBuff ()
	{
        Buff_Raze bff = new Buff_Raze(this.duration);
		bff.TheEffect = this;
		return bff;
	}
	#endregion
}
