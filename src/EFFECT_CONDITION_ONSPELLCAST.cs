/*
 * Builds an on-spell-cast buff for RequiredElement with this effect's duration; CheckChild runs
 * before the buff is processed.
 */
using UnityEngine;

public class EFFECT_CONDITION_ONSPELLCAST : UnitDurationalSkillEffect
{

    public ElementEnum RequiredElement;
    
    
	protected override void PreProcessBuff (Buff buff)
	{
		CheckChild();
	}
	protected override Buff CreateBuff ()
	{
        Buff_OnSpellCast bff = new Buff_OnSpellCast(this.duration, RequiredElement);
		bff.TheEffect = this;
		return bff;
	}
}
