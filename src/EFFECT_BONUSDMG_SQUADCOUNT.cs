/*
 * Builds a squad-count bonus-damage buff from the duration, DamageMultiplier and Condition, linked
 * back to this effect.
 */
using UnityEngine;

public class EFFECT_BONUSDMG_SQUADCOUNT : UnitDurationalSkillEffect
{
	#region variables
	public float DamageMultiplier;
    public ConditionalEnum Condition;
	#endregion

	protected override Buff CreateBuff ()
	{
        Buff_SquadCountBonus bff = new Buff_SquadCountBonus(this.duration, DamageMultiplier, Condition);
		bff.TheEffect = this;
		return bff;
	}
}
