/*
 * Spawns a copy of the target formation, of the same actor type and at its position, through the
 * task's server slot. The copy gets the configured lifespan, instant-death condition and unsummon
 * effect. When the task is a card task, the copy is bound to that task and inherits the original's
 * size cost.
 */
using UnityEngine;

public class EFFECT_DUPLICATE : SkillEffect
{
	#region variables

	public GameObject UnsummonEffect;
	public float Lifespan;
    public InstDeathConditionalEnum InstantDeathCondition;

	#endregion

	public override void ApplyToFormation(Formation formation)
	{
		// A lifespan of zero or less becomes infinity and is written back into the field, so later
		// calls also see infinity.
		if (Lifespan <= 0)
			Lifespan = Mathf.Infinity;

		Formation dup = effectTask.TheServerSlot.CreateFormation(formation.GetPosition(), formation.TheActorType, Lifespan);
        dup.TheInstantDeathCondition = InstantDeathCondition;
		dup.PConfig.UnsummonEffect = UnsummonEffect;

		// Any other kind of task leaves the copy without a summon task and with its default size
		// cost.
		UseCardTask cardTask = effectTask as UseCardTask;
		if (cardTask != null)
		{
			dup.GetFormationPropertyConfig().SummonCardTask = cardTask;
			cardTask.NetGameObject = dup.gameObject;
			dup.AssociatedSizeCost = formation.AssociatedSizeCost;
		}

	}
}
