/*
 * Behavior-tree condition that succeeds while the formation has a player task in progress, first
 * clearing its target through the configurator so it stops attacking; otherwise it fails.
 */
using UnityEngine;
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class FormationHasPlayerCommands : Conditional 
{
	private FormationPropertyConfigurator fpConfig;
	private Formation formation;

	public override void OnAwake()
	{
		fpConfig = this.gameObject.GetComponent(typeof(FormationPropertyConfigurator)) as FormationPropertyConfigurator;
		formation = fpConfig.TheFormation;
	}

	public override TaskStatus OnUpdate()
	{
		if (formation.HasOnGoingPlayerTask())
		{
			//stop the attack chan
			fpConfig.SetFormationTarget(null, false);
			return TaskStatus.Success;
		}
		else
			return TaskStatus.Failure;
	}
}
