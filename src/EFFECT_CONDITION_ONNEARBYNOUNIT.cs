/*
 * Builds an on-nearby-no-unit buff from the duration, Distance, UnitType, TraitsRequired and
 * InverseCondition, linked back to this effect; CheckChild runs before the buff is processed.
 */
using UnityEngine;

public class EFFECT_CONDITION_ONNEARBYNOUNIT : UnitDurationalSkillEffect
{
    public TargetType UnitType;
    public float Distance;
    public Traits TraitsRequired;
    public bool InverseCondition = false;

	protected override void PreProcessBuff (Buff buff)
	{
		CheckChild();
	}
	protected override Buff CreateBuff ()
	{
        Buff_OnNearbyNoUnit bff = new Buff_OnNearbyNoUnit(this.duration, Distance, UnitType, TraitsRequired, InverseCondition);
		bff.TheEffect = this;
		return bff;
	}
}
