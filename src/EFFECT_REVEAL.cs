/*
 * Builds a revealed buff lasting this effect's duration, linked back to it.
 */
using UnityEngine;

public class EFFECT_REVEAL : UnitDurationalSkillEffect
{

    protected override Buff CreateBuff()
    {
        Buff_Revealed bff = new Buff_Revealed(this.duration);
        bff.TheEffect = this;
        return bff;
    }
}
