/*
 * Builds an over-time buff that ticks at TickInterval. Before the buff is processed, the per-tick
 * amounts of its child effects are summed into it. Morale-damage children add their negated value
 * to MoraleOT, damage children add their negated value to health or health percent, and restore
 * children add their value to health or health percent unchanged. Children of any other type
 * contribute nothing.
 */
using UnityEngine;

public class EFFECT_OVERTIME : UnitDurationalSkillEffect
{
	#region variables
	
	public float TickInterval;
	#endregion
	
	protected override void PreProcessBuff (Buff buff)
	{
		CheckChild();
		Buff_Overtime bff = buff as Buff_Overtime;
		for (int i = 0; i < _childSkillEffects.Count; i++)
		{
            EFFECT_MORALE_DAMAGE childMoraleOT = _childSkillEffects[i] as EFFECT_MORALE_DAMAGE;
            if (childMoraleOT != null)
            {
                // Damage becomes a negative change: MoraleDamage 5 adds -5 to MoraleOT.
                bff.MoraleOT += -childMoraleOT.MoraleDamage;
            }
            else
            {
                EFFECT_DO_DAMAGE childHealthOT = _childSkillEffects[i] as EFFECT_DO_DAMAGE;
                if (childHealthOT != null)
                {
                    if (childHealthOT.IsHealthRatio)
                    {
                        // A health-ratio damage of 0.1 adds -0.1 to HealthPercentOT; with a
                        // relative restore of 0.05 also present, the total is -0.05.
                        bff.HealthPercentOT += -childHealthOT.Damage;
                    }
                    else
                    {
                        bff.HealthOT += -childHealthOT.Damage;
                    }
                }
                else
                {
                    EFFECT_RESTORE_HP childHealHP = _childSkillEffects[i] as EFFECT_RESTORE_HP;
                    if (childHealHP != null)
                    {
                        if (childHealHP.IsRelative)
                        {
                            // Relative restores go to the percent total and flat restores to
                            // HealthOT, mirroring how damage children are split.
                            bff.HealthPercentOT += childHealHP.Value;
                        }
                        else
                        {
                            bff.HealthOT += childHealHP.Value;
                        }
                    }
                }
            }
		}
	}
	protected override Buff CreateBuff ()
	{
		//forward Buff_Overtime Buff the TickInterval variable we assigned from the Editor UI
        Buff_Overtime bff = new Buff_Overtime(this.duration, TickInterval);
		bff.TheEffect = this;
		return bff;
	}
}
