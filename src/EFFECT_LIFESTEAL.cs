/*
 * Builds a lifesteal buff from the duration and LifeStealRatio, linked back to this effect.
 */
using UnityEngine;

public class EFFECT_LIFESTEAL : UnitDurationalSkillEffect
{
	
	#region variables
	
	public float LifeStealRatio;
	#endregion
	
	
	protected override Buff CreateBuff ()
	{
        Buff_Lifesteal bff = new Buff_Lifesteal(this.duration, LifeStealRatio);
		bff.TheEffect = this;
		return bff;
	}
}
