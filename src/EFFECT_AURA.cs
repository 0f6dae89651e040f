/*
 * Builds an aura buff from this effect's duration and AuraRadius and links the buff back to this
 * effect; CheckChild is called before the buff is processed.
 */
using UnityEngine;

public class EFFECT_AURA : UnitDurationalSkillEffect
{
	#region variables
    public float AuraRadius;
	
	#endregion
	
	protected override void PreProcessBuff (Buff buff)
	{
		CheckChild();

	}
	protected override Buff CreateBuff ()
	{
        Buff_Aura bff = new Buff_Aura(this.duration, AuraRadius);
		bff.TheEffect = this;
		return bff;
	}
}
