/*
 * Builds an on-near-capture-point buff with this effect's duration; CheckChild runs before the
 * buff is processed.
 */
using UnityEngine;

public class EFFECT_CONDITION_ONNEARCAPTUREPOINT : UnitDurationalSkillEffect
{
	
	protected override void PreProcessBuff (Buff buff)
	{
		CheckChild();
	}
	protected override Buff CreateBuff ()
	{
        Buff_OnNearCapturePoint bff = new Buff_OnNearCapturePoint(this.duration);
		bff.TheEffect = this;
		return bff;
	}
}
