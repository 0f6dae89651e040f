/*
 * Behavior task that scans for hostile formations around a formation and retargets it to the
 * nearest visible one. It succeeds when any hostile lies within the radius, even if none of them
 * are visible, and fails otherwise. The result list is reused across updates and cleared first.
 */
using System.Collections.Generic;
using UnityEngine;
using Action = BehaviorDesigner.Runtime.Tasks.Action;
using TaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;

public class FormationDetectHostile : Action
{
    private FormationPropertyConfigurator fpConfig;
    private Formation formation;
    private List<Formation> hostileTargets;
    private Transform _transform;

    public override void OnAwake()
    {
        _transform = gameObject.transform;
        fpConfig = gameObject.GetComponent(typeof(FormationPropertyConfigurator)) as FormationPropertyConfigurator;
        formation = fpConfig.TheFormation;
        hostileTargets = new List<Formation>();
    }

    public override TaskStatus OnUpdate()
    {
        hostileTargets.Clear();

        AttackProperty attackProp = formation.GetFormationPropertyConfig().GetAttackProperty();
        // The radius is the largest of detection, melee and ranged range, so anything the
        // formation could hit is also detected; for example, 30, 5 and 50 give 50.
        EffectManager.Singleton.AddFormationsInAoE(_transform.position,
                                                   Mathf.Max(fpConfig.TheFormationStats.DetectionRange, attackProp.mMeleeRange.Data, attackProp.mRangeRange.Data),
                                                   formation.GetTeam(), TargetType.UNITS_HOSTILE, ref hostileTargets);
        if(hostileTargets.Count > 0)
        {
            for(int index = 0; index < hostileTargets.Count; index++)
            {
                Formation hostileFormation = hostileTargets[index];
                if(!hostileTargets[index].IsVisible()) continue;
                    
                // Each candidate is compared by squared distance against the target as updated by
                // earlier iterations. The loop therefore ends on the nearest visible hostile,
                // unless the existing target is nearer still, and on a tie the earlier one stays.
                if((formation.targetFormation == null) ||
                    (Vector3.SqrMagnitude(formation.targetFormation.GetPosition() - formation.GetPosition()) >
                        Vector3.SqrMagnitude(hostileFormation.GetPosition() - formation.GetPosition())))
                {
                    formation.UpdateTargetFormation(hostileFormation);
                }
            }

            return TaskStatus.Success;
        }
        else
        {
            return TaskStatus.Failure;
        }
    }

    private bool IsValidTarget(Formation formation2)
    {    
        return (formation2.TheArmy.TheTeam != formation.TheArmy.TheTeam 
                && !formation2.IsEliminated());
    }
}
