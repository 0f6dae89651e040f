using UnityEngine;

public class EFFECT_SUMMON_UNIT : SkillEffect
{
	#region variables
	public ActorEnum ActorType;
	#endregion

	/// <summary>
	/// A summon takes the cast's position rather than target formations.
	/// </summary>
	public EFFECT_SUMMON_UNIT()
	{
		inputType = EffectInputType.POSITION;
	}

	/// <summary>
	/// The caster's server slot creates the formation; a card's altered lifespan, when set, limits it.
	/// </summary>
	public override void ApplyToPosition(Vector3 position)
	{
		effectTask.TheServerSlot.CreateFormationByCard(effectTask, this);

		UseCardTask cardTask = effectTask as UseCardTask;
		if (cardTask != null && cardTask.NetGameObject != null && effectTask.AlteredLifespan > 0)
		{
			FormationConfiguratorManager.Singleton.GetConfigurator(cardTask.NetGameObject).SetLifeSpan(effectTask.AlteredLifespan.Value);
		}
	}
}
