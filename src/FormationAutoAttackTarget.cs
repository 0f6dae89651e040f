/*
 * Behavior task that makes one attack decision per update for a formation against its target and
 * always returns Success. When the formation can attack and its target is valid, it stops
 * movement. In melee range it joins or starts a melee engagement; otherwise ranged and magic
 * formations shoot. New engagements are parented under the scene object named MeleeEngagements,
 * found in OnAwake.
 */
using UnityEngine;
using Action = BehaviorDesigner.Runtime.Tasks.Action;
using TaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;

public class FormationAutoAttackTarget : Action
{
    private Formation formation;
    private FormationPropertyConfigurator fpConfig;

    private ServerPathFinder _spf;
    private GameObject _meleeEngagementObj;

    public override void OnAwake()
    {
        fpConfig = gameObject.GetComponent(typeof(FormationPropertyConfigurator)) as FormationPropertyConfigurator;
        formation = fpConfig.TheFormation;
        _spf = formation.gameObject.GetComponent(typeof(ServerPathFinder)) as ServerPathFinder;
        _meleeEngagementObj = GameObject.Find("MeleeEngagements");
    }

    public override TaskStatus OnUpdate()
    {
        if(formation.CanAttack())
        {
            if(!formation.IsTargetValid())
            {
                return TaskStatus.Success;
            }

            if(_spf != null)
                _spf.CancelCurrentMovement();

            // Already attacking this target in its current engagement, so nothing more is done.
            if((formation.TheEngagement != null) && formation.TheEngagement.IsAttackingTarget(formation, formation.targetFormation))
                return TaskStatus.Success;

            // Static formations never enter melee; they fall through to the shooting branch
            // instead.
            if(formation.isPositionInMeleeRange(formation.targetFormation.GetPosition()) && !formation.PConfig.IsStaticFormation)
            {
                if(formation.TheEngagement != null)
                    formation.TheEngagement.RemoveFormationFromEngagement(formation, true);
							
				// Under the OnMeleeEngaged instant-death condition, no engagement is joined or
				// created, even after the old one was left.
				if(formation.TheInstantDeathCondition != InstDeathConditionalEnum.OnMeleeEngaged)
				{
					MeleeEngagement meleeEngagement = formation.targetFormation.TheEngagement;
					// Reinforce the target's existing engagement if there is one; otherwise create
					// one from the prefab.
					if(meleeEngagement != null)
					{
						meleeEngagement.ReinforceCombat(formation, formation.targetFormation);
					}
					else
					{
						GameObject obj = GameUtil.CreateGameObjectByPrefabPath("ServerSide/Combat/MeleeEngagement");
						MeleeEngagement me = obj.GetComponent(typeof(MeleeEngagement)) as MeleeEngagement;
						GameUtil.AssignChildParent(obj, _meleeEngagementObj);
						me.InitCombat(formation, formation.targetFormation);
					}
				}
            }
            else if((formation.TheEngagement == null) || formation.PConfig.IsStaticFormation)
            {
                switch(fpConfig.TheFormationStats.FormationType)
                {
                    case FormationClass.Range:
                        RangeTypeBehavior rtformation = formation.TheFormationCombatBehavior as RangeTypeBehavior;
                        rtformation.Shoot();
                        break;
                    case FormationClass.Magic:
                        SiegeTypeBehavior stformation = formation.TheFormationCombatBehavior as SiegeTypeBehavior;
                        stformation.Shoot();
                        break;
                }
            }
        }
        return TaskStatus.Success;
    }
}
