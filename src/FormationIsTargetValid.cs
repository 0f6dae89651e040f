/*
 * Behavior-tree condition that succeeds while the target stays valid; otherwise it clears the
 * target on the configurator and the formation and fails, so later tasks never see a stale target.
 */
using UnityEngine;
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class FormationIsTargetValid : Conditional 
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
		if (!formation.IsTargetValid())
		{
			fpConfig.SetFormationTarget(null, false);
			formation.UpdateTargetFormation(null);
			return TaskStatus.Failure;
		}
		else
			return TaskStatus.Success;
	}
}
