/*
 * Behavior-tree condition that always fails, so any branch guarded by it never runs.
 */
using UnityEngine;
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class FormationHasUseRangeAttack : Conditional 
{
	public override void OnAwake()
	{

	}

	public override TaskStatus OnUpdate()
	{
		return TaskStatus.Failure;
	}
}
