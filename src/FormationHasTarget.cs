/*
 * Behavior-tree condition that succeeds only when the target is valid, in range and attackable,
 * this formation is visible and not stealthed, and nothing on the Default or Soldier layers lies
 * between the two formations' eye positions. Any failed check clears the target on both the
 * configurator and the formation before the task fails.
 */
using UnityEngine;
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class FormationHasTarget : Conditional 
{
	private Formation formation;
	private FormationPropertyConfigurator fpConfig;

	public override void OnAwake()
	{
		fpConfig = this.gameObject.GetComponent(typeof(FormationPropertyConfigurator)) as FormationPropertyConfigurator;
		formation = fpConfig.TheFormation;
	}

	public override TaskStatus OnUpdate()
	{
		if (formation.IsTargetValid() && 
			formation.IsTargetInRange() &&
			formation.CanAttack() &&
			!formation.IsStealthed() && formation.IsVisible())
		{
			{
				Vector3 start = formation.GetPosition() + (fpConfig.TheFormationStats.EyePos);
				Vector3 end = (formation.targetFormation.GetPosition() + formation.targetFormation.PConfig.TheFormationStats.EyePos);
				if (!Physics.Linecast(start, end, GameUtil.GetLayerMask(LayerEnum.Default) | GameUtil.GetLayerMask(LayerEnum.Soldier)))
				{
					return TaskStatus.Success;
				}
			}
		}
		
		fpConfig.SetFormationTarget(null, false);
		formation.UpdateTargetFormation(null);
		return TaskStatus.Failure;
	}
}
