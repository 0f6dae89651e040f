/*
 * Represents player commands as tasks that report a Behavior Designer TaskStatus, are polled
 * through Update, and can be cancelled. Each constructor reads the formation's ServerPathFinder
 * and acts on its command at once. The move task sets a target position, the attack task picks a
 * target formation and switches to constant-attack behavior, and the skill task checks the first
 * skill and either sets a position or chases a target. Update then watches for completion and
 * turns Running into Success or Failure; once a task has ended, Update returns without doing
 * anything.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

public interface IPlayerTask
{
    TaskStatus GetTaskStatus();

    void Update();

    void CancelTask();

}


public class PlayerMoveToTask : IPlayerTask
{
    ServerPathFinder _spf;

    TaskStatus _status;

    public PlayerMoveToTask(Formation f, FormationMoveToCmd nc)
    {
        _status = TaskStatus.Running;
        GameObject ss = f.gameObject;
        _spf = ss.GetComponent(typeof(ServerPathFinder)) as ServerPathFinder;

        _spf.UpdateTargetPosition(nc.mPos.Data);
        _spf.SetChasingTarget(null);
    }

    public TaskStatus GetTaskStatus()
    {
        return _status;
    }

    public void Update()
    {

        if (_status == TaskStatus.Success || _status == TaskStatus.Failure)
        {
            return;
        }
        // The move counts as finished as soon as the path finder reports no movement.
        if (!_spf.IsMoving())
        {
            _status = TaskStatus.Success;
        }
    }


    public void CancelTask()
    {
        // _status is left unchanged here, so Update still decides the outcome from the path
        // finder.
        _spf.CancelCurrentMovement();
    }

}


public class PlayerAttackFormationTask : IPlayerTask
{
    ServerPathFinder _spf;
    Formation _formation;
    TaskStatus _status;

    public PlayerAttackFormationTask(Formation f, FormationAttackFormationCmd nc)
    {
        _status = TaskStatus.Running;

        _formation = f;
        GameObject ss = f.gameObject;
        _spf = ss.GetComponent(typeof(ServerPathFinder)) as ServerPathFinder;

        int targetId  = nc.mTargetFormationId.Data;

        NetObjectInfo n= NetEntitySystem.Singleton.GetNetEntityInfo(targetId);
        // A missing entity, or one without a formation configurator, leaves the current target
        // formation in place while constant attack is still enabled.
        FormationPropertyConfigurator tConfigurator = n != null ? n.TheConfigurator as FormationPropertyConfigurator : null;
        if (tConfigurator != null)
        {
            f.UpdateTargetFormation(tConfigurator.TheFormation);
        }


        _formation.EnableBehavior(BehaviorGroup.ConstantAttack);
    }



    public TaskStatus GetTaskStatus()
    {
        return _status;
    }



    public void Update()
    {
        if (_status == TaskStatus.Success || _status == TaskStatus.Failure)
        {
            return;
        }
        // Losing the target or the ability to attack ends the task through CancelTask, which
        // reports Success rather than Failure.
        if(_formation.targetFormation == null || !_formation.CanAttack())
        {
            CancelTask();
        }
    }


    public void CancelTask()
    {
        // Independent behavior is restored before movement is stopped.
        _formation.EnableBehavior(BehaviorGroup.Independent);
        _spf.CancelCurrentMovement();
        _status = TaskStatus.Success;
    }

}



public class PlayerCastSkillTask : IPlayerTask {

    

    ServerPathFinder _spf;
    TaskStatus _status;

    Formation _self;

    Vector3? _targetPosition;
    Formation _targetFormation;


    float _skillRange;
    UseActiveSkillCmd _activeSkillCmd;

    

    float _castDuration;
	float _castTime = 0;
    public PlayerCastSkillTask(Formation f, UseActiveSkillCmd nc)
    {
        _status = TaskStatus.Running;
        _self = f;
        _spf = _self.gameObject.GetComponent(typeof(ServerPathFinder)) as ServerPathFinder;
        
        // Only the first entry of AllMySkills is considered. A null entry, or one that is cooling
        // down, sends UnableToCast back over the command's network and fails the task.
        SkillInstanceProperty skill = _self.TheSkillAgent.AllMySkills[0];
        
        if(skill == null || skill.mSkillStatus.Data == (byte)SkillStatusEnum.CoolingDown)
        {
            nc.TheNetWork.SendReturnCode((ushort)ReturnCodeEnum.UnableToCast);
            _status = TaskStatus.Failure;
            return;
        }
        
        GameObject skillGo = SkillManager.Singleton.GetSkillGameObject(skill.mSkillId.Data);
        SkillConfiguration skillConfig = skillGo.GetComponent(typeof(SkillConfiguration)) as SkillConfiguration;

        if(skillConfig == null)
        {
            _status = TaskStatus.Failure;
            return;
        }

        _skillRange = skillConfig.SkillRange;


		// The cast duration is the length of the effect player's animation clip. With no visual
		// effect, no player or no clip it stays 0, so the task completes on the first update after
		// the cast time.
		GameObject vfxGo =  skillConfig.TheVisualEffect;


		if (vfxGo != null) {

			EffectPlayer player = skillConfig.TheVisualEffectPlayer;
			
			if(player == null)
			{
				Debug.LogError("Highlight: effectplayer = null "+skillConfig.TheVisualEffect.name);
			}
			else
			{
				
				AnimationClip clip = player.TheAnimation;
				if (clip != null) {
					
					_castDuration = clip.length;
				} else {
					_castDuration = 0;
				}
			}
		}



        int targetId = nc.mTarget.Data;



        // An id of zero or less means a ground target. A zero position sets no target position, so
        // Update skips both range checks and casts at once.
        if(targetId<=0)
        {
            //TARGET POSITION

            if(nc.mPosition.Data != Vector3.zero)
            {
                _targetPosition = nc.mPosition.Data;

                _spf.UpdateTargetPosition(_targetPosition.Value);


            }       
            
        }
        else
        {
            // A positive id names a network entity; an unknown id, or one without a formation
            // configurator, fails the task. Otherwise the entity's object becomes the chase
            // target.
            var n = NetEntitySystem.Singleton.GetNetEntityInfo(targetId);
            
            if(n == null)
            {
                _status = TaskStatus.Failure;
                return;
            }
            
            FormationPropertyConfigurator tConfigurator = n.TheConfigurator as FormationPropertyConfigurator;
            
            if(tConfigurator == null)
            {
                _status = TaskStatus.Failure;
                return;
            }
            
            _targetFormation = tConfigurator.TheFormation;
            _spf.SetChasingTarget(n.TheObject);
            
        }


        // The command is stored only when setup succeeds; after an early failure, Update returns
        // at once.
        _activeSkillCmd = nc;
    }


    public TaskStatus GetTaskStatus()
    {
        return _status;
    }

    public void Update()
    {

        if (_status == TaskStatus.Success || _status == TaskStatus.Failure)
        {
            return;
        }

        if(!_self.CanUseSkill())
        {
			CancelTask();
            return;
        }

		// _castTime stays 0 until the skill is used, so a nonzero value means casting has begun.
		// For example, a cast at 10.0 with a 1.5 s clip completes on the first update after 11.5.
		if (_castTime != 0) {

			if (_castTime+_castDuration < Time.time) {

				_status = TaskStatus.Success;
				_self.OnActiveSkillComplete();
			} 
			return;
		}





        if(_targetPosition != null)
        {
            // Squared distances avoid a square root. While out of range the task just waits, and
            // the path finder keeps closing the distance.
            if(Vector3.SqrMagnitude(_self.gameObject.transform.position - _targetPosition.Value) > _skillRange * _skillRange)
            {                
                return;
            }
        }
        else if(_targetFormation !=null)
        {
            if(Vector3.SqrMagnitude(_self.gameObject.transform.position - _targetFormation.gameObject.transform.position) > _skillRange * _skillRange)
            {
                return;
            }

            // Elimination is only checked once the target is in range; until then the task keeps
            // waiting.
            if(_targetFormation.IsEliminated())
            {
                CancelTask();
                return;
            }
        }


        // Movement is halted before the skill fires.
        _spf.CancelCurrentMovement();




		_self.TheSkillAgent.UseActiveSkill(_activeSkillCmd);
		_castTime = Time.time;
    }


    public void CancelTask()
    {
        _spf.CancelCurrentMovement();

        
        

        // Cancelling a skill always reports Failure, unlike the attack task, which reports
        // Success.
        _status = TaskStatus.Failure;

    }
}
