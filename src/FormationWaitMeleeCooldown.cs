/*
 * Behavior-tree action that stays Running until the melee cooldown has passed since the task
 * started, then succeeds.
 */
using System;
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

public class FormationWaitMeleeCooldown : BehaviorDesigner.Runtime.Tasks.Action 
{
	private FormationPropertyConfigurator fpConfig;
	private float startTime;  

	public override void OnAwake()
	{
		fpConfig = gameObject.GetComponent(typeof(FormationPropertyConfigurator)) as FormationPropertyConfigurator;
	}

	public override void OnStart()
	{
		// The start time is recorded on every start, so each pass through the tree waits the full
		// cooldown again.
		startTime = Time.time;
	}

	public override TaskStatus OnUpdate()
	{
		if (startTime + GetMeleeCooldown() < Time.time)
			return TaskStatus.Success;
		else
			return TaskStatus.Running;
	}

	private float GetMeleeCooldown()
	{
		// The cooldown is MeleeAttackTick divided by attack speed, with the speed floored at 0.1
		// and the tick at 1. For example, tick 2 and speed 0.5 give 4 seconds, and a speed of 0
		// gives at least 10.
		float speed = Mathf.Max(fpConfig.GetAttackProperty().mSpeed.Data, 0.1f);
		
		float atk = Mathf.Max(fpConfig.TheFormationStats.MeleeAttackTick, 1.0f);

		return atk / speed;
	}
}
