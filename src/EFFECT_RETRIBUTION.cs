/*
 * Builds a retribution buff from the duration and RetributionRatio, linked back to this effect.
 */
using UnityEngine;

public class EFFECT_RETRIBUTION : UnitDurationalSkillEffect
{
    #region variables
    public float RetributionRatio;
    #endregion

    protected override Buff CreateBuff()
    {
        Buff_Retribution bff = new Buff_Retribution(this.duration, RetributionRatio);
        bff.TheEffect = this;
        return bff;
    }
}
