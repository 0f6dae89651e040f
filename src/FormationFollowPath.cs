/*
 * Behavior task that moves a formation through its waypoints with the ServerPathFinder. While the
 * formation is idle, the task sends it to its current waypoint, or to the next one once it stands
 * on the current one. When none remain it marks the path complete and keeps returning Success. It
 * fails while the formation is in an engagement or has no current waypoint.
 */
using UnityEngine;
using Action = BehaviorDesigner.Runtime.Tasks.Action;
using TaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;

public class FormationFollowPath : Action
{
    private Formation formation;
    private FormationPropertyConfigurator fpConfig;

    private ServerPathFinder _spf;
    /// <summary>
    /// Set once and never reset in this class, so a finished path stays finished for the life of
    /// this task.
    /// </summary>
    private bool _completedPath = false;
    public override void OnAwake()
    {
        fpConfig = gameObject.GetComponent(typeof(FormationPropertyConfigurator)) as FormationPropertyConfigurator;
        formation = fpConfig.TheFormation;
        _spf = formation.gameObject.GetComponent(typeof(ServerPathFinder)) as ServerPathFinder;
        _spf.CancelCurrentMovement();
    }

    public override TaskStatus OnUpdate()
    {
        if(formation.TheEngagement != null)
        {
            return TaskStatus.Failure;
        }
        
        if(_completedPath)
        {
            return TaskStatus.Success;
        }
        if(!_spf.IsMoving())
        {
            //should moving to next waypoint? Not in range
            Vector3? waypoint = formation.GetCurrentWaypoint();
            if (waypoint == null)
                return TaskStatus.Failure;

            // A formation within 0.1 units of the waypoint, a squared distance of 0.01, counts as
            // arrived.
            if (Vector3.SqrMagnitude(waypoint.Value - formation.gameObject.transform.position) > 0.01f)
            {
                //send command to move
                _spf.UpdateTargetPosition(waypoint.Value);
            }
            else
            {
                Vector3? nextWaypoint = formation.GetNextWaypoint();
                if (nextWaypoint != null)
                {
                    _spf.UpdateTargetPosition(nextWaypoint.Value);
                }
                else
                {
                    _completedPath = true;
                }
            }
        }
        return TaskStatus.Success;
    }
}
