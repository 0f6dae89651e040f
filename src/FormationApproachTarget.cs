/*
 * Behavior task that makes a formation chase its current target formation through the
 * ServerPathFinder found in OnAwake. Each update, if the path finder is chasing anything else, it
 * cancels any movement in progress and sets the target's game object as the new chase target. It
 * always reports Success.
 */
using UnityEngine;
using Action = BehaviorDesigner.Runtime.Tasks.Action;
using TaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;

public class FormationApproachTarget : Action
{
    private const float CHARGE_DISTANCE = 40.0f;
    private Formation formation;
    private FormationPropertyConfigurator fpConfig;

    private ServerPathFinder _spf;

    public override void OnAwake()
    {
        fpConfig = gameObject.GetComponent(typeof(FormationPropertyConfigurator)) as FormationPropertyConfigurator;
        formation = fpConfig.TheFormation;
        _spf = formation.gameObject.GetComponent(typeof(ServerPathFinder)) as ServerPathFinder;
    }

    public override TaskStatus OnUpdate()
    {
        // targetFormation must already be set whenever a path finder exists, because it is
        // dereferenced here without a check.
        if((_spf != null) && (_spf._pfController.ChasingTarget != formation.targetFormation.gameObject))
        {
            if(_spf.IsMoving())
            {
                _spf.CancelCurrentMovement();
            }
            
            _spf.SetChasingTarget(formation.targetFormation.gameObject);
        }
        
        return TaskStatus.Success;
    }
}
