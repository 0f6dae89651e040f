/*
 * Drives a NavMeshAgent for one unit whose FormationPropertyConfigurator is read from the same
 * GameObject at construction. UpdateTarget sets a new destination only when it differs from
 * CurrentTarget, and it marks the unit as moving. UpdateMovment runs each update: it stops the
 * unit when the formation cannot move, resumes toward a remembered target, follows an active
 * ChasingTarget, stops within 0.1 units of the target, and scales agent speed by height change.
 * CachePosition samples the position at an interval derived from agent speed, and that cached
 * height feeds the speed calculation. On the server, the start and stop of movement are reported
 * to the buff agent.
 */
using UnityEngine;

public class PathFindController: IController
{

   /// <summary>
   /// New targets are compared against this value in UpdateTarget, so sending the same position
   /// again does not reset the agent's path.
   /// </summary>
   public Vector3 CurrentTarget = new Vector3(0f,0f,0f);

    public NavMeshAgent navAgent;



    public bool IsMoving=false;

    public GameObject ChasingTarget=null;

    /// <summary>
    /// Sampled position; AssignNavAgentMaxSpeed compares its height with the current height.
    /// </summary>
    Vector3 _lastCachedPos = new Vector3(0f, 0f, 0f);


    float _lastCacheTime = 0;

    float _cacheInterval = 1f;


    GameObject gameObject;

    FormationPropertyConfigurator TheConfigurator;

    Transform _transform;


    public GameObject trailCreator;

    public float navAgentSpeed;



    public PathFindController(GameObject go, NavMeshAgent navAgent)
    {
        this.gameObject = go;

        this._transform = go.transform;


        TheConfigurator = gameObject.GetComponent(typeof(FormationPropertyConfigurator)) as FormationPropertyConfigurator;
        this.navAgent = navAgent;
    }





    public void CachePosition(Vector3 pos)
    {
        _lastCachedPos = pos;
        _lastCacheTime = Time.time;

        // Faster agents sample more often: a speed of 4 gives min(2/4, 1) = 0.5 seconds, and any
        // speed of 2 or less gives 1 second.
        _cacheInterval = Mathf.Min(2f / navAgent.speed, 1f);


    }

    public void UpdateTarget(Vector3 targetPosition)
    {
        // Static formations never take nav targets; the call is logged and ignored.
        if (TheConfigurator.IsStaticFormation)
        {
            Debug.LogError("Cannot update nav target "+TheConfigurator.TheActorType);
            return;
        }
        
        if(targetPosition != CurrentTarget)
        {
            ForceUpdateDestination(targetPosition);
            CurrentTarget = targetPosition;

            IsMoving = true;

        // The buff agent hears of movement only on the server, and only when the target actually
        // changed.
        if (GameUtil.IsServer()) {
                TheConfigurator.TheBuffAgent.HandleOnUnitMove();
        }

        }
        return;
    }
  

    bool IsNearEnough(Vector3 targetPos)
    {
        // Distance is horizontal because y is zeroed below. Within 4 units the agent is stopped
        // and true is returned, so this check also halts movement as a side effect.
        float chaseRange = 4f;

        Vector3 vDistance = (_transform.position - targetPos);
        vDistance.y = 0;
        if (Vector3.SqrMagnitude(vDistance) < chaseRange*chaseRange)
        {
            navAgent.Stop(true);
            return true;
        }
        return false;
    }

    public void UpdateNoSelected()
    {
        if (ChasingTarget != null)
        {
            UpdateMovment();
        }
    }


    public void UpdateMovment()
    {


        FormationPropertyConfigurator config = TheConfigurator;

       
        if (TheConfigurator.IsStaticFormation)
        {
            return;
        }

        
        if(!config.TheFormation.CanMove())
        {
            if (IsMoving)
            {
                StopPathFind();
            }

            return;
        }        

        // A unit that stopped but is more than 4 units from CurrentTarget starts moving toward it
        // again.
        if (IsMoving == false)
        {
            if (!IsNearEnough(CurrentTarget))
            {
                Debug.Log("Resume Target Position " + CurrentTarget);
                IsMoving = true;
                ForceUpdateDestination(CurrentTarget);
            }
        }




       if(ChasingTarget !=null)
        {

            // An inactive chase target ends the chase and stops the agent.
            if (!ChasingTarget.activeSelf)
            {
                StopPathFind();
                ChasingTarget = null;
            }
            else
            {
                Vector3 chasingPos = ChasingTarget.transform.position;


                if (!IsNearEnough(chasingPos))
                {
                    // Goes through UpdateTarget, so the path is recomputed only when the chased
                    // object's position has changed.
                    UpdateTarget(ChasingTarget.transform.position);
                }
            }
        }

        if(IsMoving)
        {
            Vector3 vvec = (_transform.position - CurrentTarget);
            vvec.y = 0;
            
            // A squared distance of 0.01 means within 0.1 units horizontally.
            if(vvec.sqrMagnitude < 0.01f)
            {
                Debug.Log("*********STOP PATHFINDING");
                StopPathFind();
            }
            else
            {
                // The agent is resumed only when its computed path reaches the destination.
                if(navAgent.pathStatus == NavMeshPathStatus.PathComplete)
                {
                    navAgent.Resume();
                }



                AssignNavAgentMaxSpeed();
            }
        }

        // Re-samples the position once the interval has elapsed, whether or not the unit is
        // moving.
        if(_lastCacheTime+_cacheInterval < Time.time)
        {
            CachePosition(gameObject.transform.position);
        }

    }

    private void AssignNavAgentMaxSpeed()
    {
        // Flying units keep whatever speed the agent already has.
        if (TheConfigurator.TheFormationStats.TheTraits.HasFlying)
        {
            return;
        }
         

        float baseSpeed = TheConfigurator.GetMaxSpeed();

        // Height lost since the last sample speeds the unit up, and height gained slows it down.
        // With baseSpeed 3 and a 1 unit drop, the factor is 1 / 2 * 3 = 1.5, giving speed 4.5; for
        // that base the clamp keeps the result between 0.6 and 6.
        float steepFactor = (_lastCachedPos.y - _transform.position.y) / 2f * baseSpeed;





        navAgent.speed = Mathf.Clamp(baseSpeed + steepFactor, baseSpeed/5f, baseSpeed*2f);
    }

    internal void StopPathFind()
    {
        IsMoving = false;
        
        if (navAgent == null)
        {
            Debug.Log("Why navAgent = null");
        }
        navAgent.Stop();
        // The stop time is recorded on the formation itself.
        TheConfigurator.TheFormation.LastMovementStopTime = Time.time;
	

        if (GameUtil.IsServer()) {
            TheConfigurator.TheBuffAgent.HandleOnUnitStopMoving();    
        }
    }


    public bool IsPlayerMoving()
    {
        return IsMoving;
    }

    public void ForceUpdateDestination(Vector3 des)
    {
        // ResetPath discards the old path first; a false return from SetDestination is only
        // logged.
        navAgent.ResetPath();
        if (!navAgent.SetDestination(des))
        {
            Debug.LogError("Set Destination failed");
        }
    }



}
