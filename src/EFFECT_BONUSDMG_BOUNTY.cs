/*
 * Builds a bounty bonus-damage buff from the duration, DamageMultiplier, Condition and
 * CriticalCount, and links the buff back to this effect.
 */
using UnityEngine;

public class EFFECT_BONUSDMG_BOUNTY : UnitDurationalSkillEffect
{
	#region variables
	public float DamageMultiplier;
    public ConditionalEnum Condition;
    public int CriticalCount = 0;
    #endregion

	protected override Buff CreateBuff ()
	{
        Buff_BountyBonus bff = new Buff_BountyBonus(this.duration, DamageMultiplier, Condition, CriticalCount);
		bff.TheEffect = this;
		return bff;
	}
}
