/*
 * Applies a skill to one formation. It plays the hit effect and may kill units of that formation.
 * It then re-runs each child effect with a task retargeted at this formation. Children that take
 * formations hit only targets whose AssociatedSizeCost is below that of this formation, and other
 * children are applied at the formation's position.
 */
using UnityEngine;
using System.Collections.Generic;

public class EFFECT_BLOODPACT : SkillEffect
{
	
	#region variables
	
	public bool DeductTeamHealth = true;
	public TargetType RequiredTypeToNotDeductTeamHealth;
	
	private List<Formation> formationsToProcChild = new List<Formation>();
	#endregion
	
	public override void ApplyToFormation(Formation formation)
	{
		formation.PConfig.PlaySkillHitEffect(this);
		// Units are killed only when DeductTeamHealth is false: up to 99 of them. The last
		// argument is true when the formation does not match RequiredTypeToNotDeductTeamHealth.
		if (!DeductTeamHealth)
			formation.KillUnits(null, 99, null, !EffectManager.Singleton.IsValidTarget(formation, RequiredTypeToNotDeductTeamHealth));

		CheckChild();
		// The fresh task copies the slot, team, army and source from this effect's task but points
		// targetId at this formation, so children resolve their targets around it.
		UseSkillTask tempSkillTask = new UseSkillTask();
		tempSkillTask.targetId = formation.NetId;
		tempSkillTask.TheServerSlot = effectTask.TheServerSlot;
		tempSkillTask.TheTeam = effectTask.TheTeam;
		tempSkillTask.ArmyNetID = effectTask.ArmyNetID;
		tempSkillTask.SourceNetID = effectTask.SourceNetID;
		for (int i = 0; i < _childSkillEffects.Count; i++)
		{
			_childSkillEffects[i].effectTask = tempSkillTask;
			if (_childSkillEffects[i].GetInputType() == EffectInputType.FORMATION)
			{
				formationsToProcChild.Clear();
				// The list becomes the one GetTargetFormations returns, which is the child's own
				// TheEffectTargets list after the manager has filled it.
				formationsToProcChild = EffectManager.Singleton.GetTargetFormations(_childSkillEffects[i]);
				for (int j = 0; j < formationsToProcChild.Count; j++)
				{
					// Targets whose size cost equals or exceeds this formation's are skipped; with
					// cost 3 here, a target of cost 3 or 4 is skipped and one of cost 2 is hit.
					if (formationsToProcChild[j].AssociatedSizeCost >= formation.AssociatedSizeCost)
						continue;
					_childSkillEffects[i].ApplyToFormation(formationsToProcChild[j]);
				}
			}
			else // ApplyEffectToPosition
			{
				_childSkillEffects[i].ApplyToPosition(formation.GetPosition());
			}
		}
	}
}
