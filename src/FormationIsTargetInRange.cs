/*
 * Behavior-tree condition that succeeds when the target is in range and visible, and a linecast
 * between the two eye positions is clear. Unlike the validation checks, it leaves the target
 * untouched when it fails.
 */
using UnityEngine;
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class FormationIsTargetInRange : Conditional 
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
		// Target validity is not checked here, so targetFormation must already be set when this
		// task runs.
		if (formation.IsTargetInRange() && formation.targetFormation.IsVisible())
		{
				Vector3 start = formation.GetPosition() + (fpConfig.TheFormationStats.EyePos);
				Vector3 end = (formation.targetFormation.GetPosition() + formation.targetFormation.PConfig.TheFormationStats.EyePos);
				// Any collider on the Default or Soldier layer between the two eye positions
				// counts as blocking.
				if (!Physics.Linecast(start, end, GameUtil.GetLayerMask(LayerEnum.Default) | GameUtil.GetLayerMask(LayerEnum.Soldier)))
				{
					return TaskStatus.Success;
				}
			else
				return TaskStatus.Failure;
		}
		else
			return TaskStatus.Failure;
	}
}
