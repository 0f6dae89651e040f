using UnityEngine;

/// <summary>
/// Base for effects that last: each target formation gets a buff from CreateBuff, filled with the
/// cast's source, army, team, skill and element, handed to PreProcessBuff, then to the target's
/// FormationBuffAgent, which counts its duration down.
/// </summary>
public abstract class UnitDurationalSkillEffect : SkillEffect
{
	public float duration;
	public ExpireCondition AdditionalExpireCondition = ExpireCondition.NONE;

	protected abstract Buff CreateBuff();

	/// <summary>
	/// Runs on each new buff before the agent gets it; buffs that fire child effects gather them here.
	/// </summary>
	protected virtual void PreProcessBuff(Buff buff)
	{
	}

	public override void ApplyToFormation(Formation formation)
	{
		Buff buff = CreateBuff();
		buff.SkillID = SkillId;
		buff.SourceNetId = effectTask.SourceNetID;
		buff.ArmyNetId = effectTask.ArmyNetID;
		// A child task whose caster team was not found has no team; its buffs then carry team 0.
		buff.TeamID = effectTask.TheTeam != null ? effectTask.TheTeam.TeamNetId : 0;
		buff.SourceElement = effectTask.SourceElement;
		buff.TheEffectTask = effectTask;
		PreProcessBuff(buff);
		formation.PConfig.TheBuffAgent.OnNewBuff(buff);
	}

	/// <summary>
	/// Puts the child effects on the buff's formation, or takes them off: the condition buffs hold them while their
	/// condition does; the children's own durations should outlast the buff.
	/// </summary>
	public void HoldChildEffects(Buff buff, bool held)
	{
		Formation myFormation = buff.TheBuffAgent.GetFormation();
		if (held)
		{
			ApplyChildEffects(myFormation, myFormation.GetPosition(), buff.TeamID, buff.ArmyNetId, buff.SourceNetId, buff.SourceElement);
		}
		else
		{
			RemoveChildEffectsFromFormation(myFormation, buff.SourceNetId);
		}
	}
}
