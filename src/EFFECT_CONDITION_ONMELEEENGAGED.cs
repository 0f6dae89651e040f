/*
 * Builds an on-melee-engaged buff from the duration, the affected unit role and the role on which
 * child effects proc; both roles default to NONE. CheckChild runs before the buff is processed.
 */
using UnityEngine;

public class EFFECT_CONDITION_ONMELEEENGAGED : UnitDurationalSkillEffect
{
    public MeleeEngageRoles AffectedUnitRole = MeleeEngageRoles.NONE;

    public MeleeEngageRoles ChildEffectsProcOnRole = MeleeEngageRoles.NONE;
	
	protected override void PreProcessBuff (Buff buff)
	{
		CheckChild();
	}
	protected override Buff CreateBuff ()
	{
        Buff_OnMeleeEngaged bff = new Buff_OnMeleeEngaged(this.duration, AffectedUnitRole, ChildEffectsProcOnRole);
		bff.TheEffect = this;
		return bff;
	}
}
