/*
 * Abstract base for a skill effect run on the server. PrimaryEffectOnServer queues a task and runs
 * StartEffect immediately, or after procTime through Invoke. StartEffect takes the oldest task,
 * resolves the caster from the task's source net id, then applies the effect to each target
 * formation from EffectManager or to the task position, depending on inputType. Subclasses
 * override ApplyToFormation and ApplyToPosition. Child effects obtained from EffectManager can be
 * launched with a new UseSkillTask, or have their buffs removed from a formation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class SkillEffect : MonoBehaviour 
{
	public float procTime;
	public byte EffectMask { get; set; }
	public int SkillId { get; set; }
	public EffectTarget effectOrigin;
	public float areaOfEffect;
	public TargetType targetType;
    public bool EffectAffectOrigin = true;
    public Formation caster;
    public Team casterTeam;
    public GameObject visualEffect;
    /// <summary>
    /// First in, first out: each PrimaryEffectOnServer adds one task and each StartEffect removes
    /// one. With procTime 1 and two calls 0.1 seconds apart, the first delayed run takes the first
    /// task.
    /// </summary>
    internal Queue<ApplyEffectTask> _effectTaskStack = new Queue<ApplyEffectTask>();
    public ApplyEffectTask effectTask;  
    /// <summary>
    /// Set by subclasses; StartEffect uses it to choose between applying to formations and applying
    /// to a position.
    /// </summary>
    protected EffectInputType inputType;
    protected List<SkillEffect> _childSkillEffects;
    public List<Formation> TheEffectTargets = new List<Formation>();
	
	public virtual void ApplyToFormation(Formation target)
	{}
	
	public virtual void ApplyToPosition(Vector3 position)
	{}
	
	public void PrimaryEffectOnServer(ApplyEffectTask uct)
    {
        // Clearing the child cache makes the next CheckChild fetch child effects again.
        _childSkillEffects = null;
        _effectTaskStack.Enqueue(uct);
        
        // Invoke looks up the method by its string name, so renaming StartEffect would break the
        // delayed path.
        if(procTime > 0)
            this.Invoke("StartEffect", procTime);
        else
            StartEffect();
    }
    
    protected virtual void StartEffect()
    {
        // Dequeue throws on an empty queue, so each run must match one earlier enqueue.
        effectTask = _effectTaskStack.Dequeue();
        TheEffectTargets.Clear();
        
        // The caster is updated only when the source resolves to a formation configurator;
        // otherwise the previous caster is kept.
        NetObjectInfo noi = NetEntitySystem.Singleton.GetNetEntityInfo(effectTask.SourceNetID);
        if(noi != null)
        {
            FormationPropertyConfigurator fpc = noi.TheConfigurator as FormationPropertyConfigurator;
            if(fpc != null)
            {
                caster = fpc.TheFormation;
            }
        }
    
        switch(inputType)
        {
            case EffectInputType.FORMATION:
                List<Formation> affectedForms = EffectManager.Singleton.GetTargetFormations(this);
                for( int i = 0; i < affectedForms.Count; i++ )
                {
                    UseCardTask uctask = effectTask as UseCardTask;
                    if (uctask != null && (affectedForms[i].PConfig.TheBuffAgent.HasDivineShield || affectedForms[i].PConfig.TheBuffAgent.IsBlockingHostileEffects()) )
                    { // divine shield blocks effect and counter it.
                        // Blocking applies only to card tasks that carry a hostile effect. The
                        // shielded formation reacts to the block and is skipped, while
                        // friendly-typed effects still apply.
                        if (IsHostileEffect())
                        {
                            affectedForms[i].TriggerBlockHostileEffect();
                            continue;
                        }
                    }
                    
                    ApplyToFormation(affectedForms[i]);
                }
                break;
            case EffectInputType.POSITION:
                ApplyToPosition(effectTask.pos);
                break;
        }
    }

    public bool IsHostileEffect()
    {
        // Any target type not listed here, including values added to the enum later, counts as
        // hostile.
        if(targetType == TargetType.UNITS_FRIENDLY ||
            targetType == TargetType.UNITS_FRIENDLY_DARK ||
            targetType == TargetType.UNITS_FRIENDLY_EARTH ||
            targetType == TargetType.UNITS_FRIENDLY_FIRE ||
            targetType == TargetType.UNITS_FRIENDLY_LIGHT ||
            targetType == TargetType.UNITS_FRIENDLY_WATER ||
            targetType == TargetType.UNITS_FRIENDLY_FORMATIONS ||
            targetType == TargetType.UNITS_FRIENDLY_NONEARTH ||
            targetType == TargetType.UNITS_FRIENDLY_NONFIRE )
        { // assuming some targetTypes are not harmful
            return false;
        }
            
        return true;
    }
    
    public virtual void ApplyChildEffects(Formation referenceFormation, Vector3 referencePosition, int casterTeamID, int armyID, int sourceNetID, ElementEnum sourceElement)
    {
        // One UseSkillTask is built and shared by every child effect. It reads effectTask, so
        // StartEffect must already have run.
        CheckChild();
        
        UseSkillTask ustask = new UseSkillTask();
        if(referenceFormation != null)
        {
            ustask.targetId = referenceFormation.NetId;
        }
        else
        {
            // 0 stands for no target formation.
            ustask.targetId = 0;
        }
        ustask.pos = referencePosition;
        ustask.TheServerSlot = effectTask.TheServerSlot;
        // The team whose net id matches is used; if none matches, TheTeam keeps its default value.
        for(int i = 0; i < TeamManager.Singleton.Teams.Count; i++)
        {
            if(TeamManager.Singleton.Teams[i].TeamNetId == casterTeamID)
            {
                ustask.TheTeam = TeamManager.Singleton.Teams[i];
            }
        }
        ustask.ArmyNetID = armyID;
        ustask.SourceNetID = sourceNetID;
        ustask.SourceElement = sourceElement;
        
        if(_childSkillEffects != null)
        {
            for(int i = 0; i < _childSkillEffects.Count; i++)
            {
                SkillEffect se = _childSkillEffects[i];
                se.PrimaryEffectOnServer(ustask);
            }
        }
    }
    
    /// <summary>
    /// Removes buffs on f that came from sourceNetID and this SkillId, once for each child effect.
    /// Nothing is removed when f has no property configurator.
    /// </summary>
    public virtual void RemoveChildEffectsFromFormation( Formation f, int sourceNetID )
    {
        CheckChild();
        
        FormationPropertyConfigurator fpc = f.PConfig;
        if(fpc != null)
        {
            FormationBuffAgent fba = fpc.TheBuffAgent;
            if(_childSkillEffects != null)
            {
                for(int i = 0; i < _childSkillEffects.Count; i++)
                {
                    SkillEffect se = _childSkillEffects[i];
                    fba.RemoveBuffFromSource(sourceNetID, SkillId, se);
                }
            }
        }
    }
    
    protected void CheckChild()
    {
        // The list is fetched again only when it is missing or empty, so an empty result from
        // EffectManager is fetched again on every call.
        if ((_childSkillEffects == null || _childSkillEffects.Count == 0))
        {
            _childSkillEffects = EffectManager.Singleton.GetChildEffects(this);
        }
    }
    
    public EffectInputType GetInputType()
    {
        return inputType;
    }
}
