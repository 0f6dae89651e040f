/*
 * Manages a formation's two skill slots in AllMySkills: index 0 is the active skill and index 1
 * the passive. AddSkillInitially must have added both slots before the other methods index them.
 * On the server, ServerConfigSkill writes skill ids from the actor type's formation skill and
 * applies the passive at once. UseActiveSkill applies the active effect through its
 * SkillConfiguration, marks the slot cooling down and counts the cooldown frame by frame in a
 * coroutine. On the client, FireActiveSkill refuses while the skill is cooling down and otherwise
 * starts a targeting request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FormationSkillAgent
{
    public GameObject gameObject;

    // Local Reference
    NetInfo _netInfo;
    FormationPropertyConfigurator _pConfig;

    // Skill
    public List<SkillInstanceProperty> AllMySkills = new List<SkillInstanceProperty>();

    public FormationSkillAgent(GameObject obj, FormationPropertyConfigurator pc)
    {
        _pConfig = pc;
        gameObject = obj;
        // The NetInfo on the same object supplies FormationNetId.
        _netInfo = gameObject.GetComponent(typeof(NetInfo)) as NetInfo;
    }
    public Formation TheFormation { get; set; }

    public int FormationNetId { get { return _netInfo.NetId; } }

    /// <summary>
    /// Links both ways: the formation gets this agent and this agent gets the formation, which
    /// ApplyEffect and FireActiveSkill read.
    /// </summary>
    public void RegisterToFormation(Formation a)
    {
        a.TheSkillAgent = this;
        TheFormation = a;
    }

    /// <summary>
    /// Interrupts the effects of the active slot's skill; does nothing when no skill object exists
    /// for that id.
    /// </summary>
    public void DisruptCasting()
    {
        SkillInstanceProperty sip = AllMySkills[0];
        GameObject skillGo = SkillManager.Singleton.GetSkillGameObject(sip.mSkillId.Data);
        if(skillGo != null)
        {
            SkillConfiguration sc = skillGo.GetComponent(typeof(SkillConfiguration)) as SkillConfiguration;
            sc.InterruptAllEffects();
        }
    }

    public void ServerConfigSkill()
    {
        // Instantitate using a formation skill class
        FormationSkill fskill = SkillManager.Singleton.GetFormationSkill(_pConfig.TheActorType);
        // Without a formation skill the ids keep their current values, but the passive is still
        // tried; ApplyPassiveSkill skips it when its id is 0.
        if (fskill != null)
        {
            ServerConfigSkillInstance(AllMySkills[0], fskill.ActiveSkill);
            ServerConfigSkillInstance(AllMySkills[1], fskill.PassiveSkill);
        }
        ApplyPassiveSkill();
    }

    void ServerConfigSkillInstance(SkillInstanceProperty sip, GameObject go)
    {
        // A null skill object leaves the slot's id unchanged.
        if(go != null)
        {
            SkillConfiguration sc = go.GetComponent(typeof(SkillConfiguration)) as SkillConfiguration;
            sip.mSkillId.Data = (ushort)sc.SkillID;
        }
    }

    void ApplyEffect(SkillInstanceProperty cip, UseActiveSkillCmd cmd)
    {
        // Builds a snapshot of the command and this formation's team, army, net id and element for
        // the skill's server-side effect.
        UseSkillTask ust = new UseSkillTask();
        ust.TheServerSlot = cmd.TheServerSlot;
        ust.TheTeam = TheFormation.TheArmy.TheTeam;
        ust.targetId = cmd.mTarget.Data;
        ust.pos = cmd.mPosition.Data;
        ust.SourceNetID = FormationNetId;
        ust.ArmyNetID = TheFormation.TheArmy.ArmyNetId;
        ust.SourceElement = TheFormation.PConfig.GetElementType();

        //ApplyServerSkillEffect
        GameObject fskillgo = SkillManager.Singleton.GetSkillGameObject(cip.mSkillId.Data);
        SkillConfiguration sc = fskillgo.GetComponent(typeof(SkillConfiguration)) as SkillConfiguration;
        sc.ServerApplyEffect(ust);
    }

    internal void AddSkillInitially(SkillInstanceProperty c)
    {
        AllMySkills.Add(c);
    }

    internal void UseActiveSkill(UseActiveSkillCmd cmd)
    {
        SkillInstanceProperty sip = AllMySkills[0];
        // Id 0 means the slot holds no skill, so nothing is applied and no cooldown starts.
        if (sip == null || sip.mSkillId.Data == 0)
        {
            return;
        }
        ApplyEffect(sip, cmd);
        UpdateClientVisualEffect(sip, cmd);
    }
    internal void ApplyPassiveSkill()
    {
        SkillInstanceProperty sip = AllMySkills[1];
        if (sip == null || sip.mSkillId.Data == 0)
        {
            return;
        }
        // Blank command
        UseActiveSkillCmd cmd = new UseActiveSkillCmd();
        // The passive gets an empty command, so its target and position are default values.
        ApplyEffect(sip, cmd);

    }

    bool InRangeToExecuteSkill(float distance) { return false; }

    //Only called by the server
    void UpdateClientVisualEffect(SkillInstanceProperty sip, UseActiveSkillCmd cmd)
    {
        // Marked cooling down before the countdown starts; FireActiveSkill refuses the skill while
        // it reads this status.
        sip.mSkillStatus.Data = (byte)SkillStatusEnum.CoolingDown;

        sip.mTargetId.Data = (ushort)cmd.mTarget.Data;
        sip.mTargetPosition.Data = cmd.mPosition.Data;

        //GetCooldownFromSkillConfigurator
        GameObject skillgo = SkillManager.Singleton.GetSkillGameObject(sip.mSkillId.Data);
        SkillConfiguration sc = skillgo.GetComponent(typeof(SkillConfiguration)) as SkillConfiguration;
        sip.CoolTime = sc.Cooldown;


        // Started on the property configurator because this class is not a MonoBehaviour; the
        // coroutine stops if that object is deactivated or destroyed.
        _pConfig.StartCoroutine(ServerCoolDownSkill(sip));
    }
    //Only Called by the Server
    IEnumerator ServerCoolDownSkill(SkillInstanceProperty sip)
    {
        // Runs until CoolTime drops below zero, one frame per pass: a 2 second cooldown turns
        // Ready on the first frame after 2 seconds have elapsed.
        while (sip.CoolTime >= 0)
        {
            sip.CoolTime -= Time.deltaTime;
            yield return null;
        }
        sip.mSkillStatus.Data = (byte)SkillStatusEnum.Ready;
        Debug.Log("skill cool down finished " + sip.mSkillId.Data);

        yield break;
    }

    #region Client Methods
    internal void FireActiveSkill()
    {
        SkillInstanceProperty sip = AllMySkills[0];
        // Only CoolingDown blocks the skill; any other status goes on to targeting.
        if (sip.mSkillStatus.Data == (byte)SkillStatusEnum.CoolingDown)
        {
            Debug.Log("Skill Cooling Down. Cannot use at the moment");
            ReturnCodeManager.Singleton.LogReturnCode(ReturnCodeEnum.Formation_Skill_CoolingDown);
            return;
        }

        UseActiveSkillCmd cmd = new UseActiveSkillCmd();
        // The formation net id is narrowed to short for the command.
        cmd.mFormationNetId.Data = (short)TheFormation.NetId;

        // Request the correct skill.
        GameObject fskillgo = SkillManager.Singleton.GetActiveSkillGameObject(TheFormation.TheActorType);
        // The skill object is looked up by actor type, not by the slot's skill id.
        if (fskillgo != null)
        {

            SkillConfiguration sc = fskillgo.GetComponent(typeof(SkillConfiguration)) as SkillConfiguration;
            Debug.Log("Request Targeting " + sc.SkillTarget);
            // Hands the prepared command and the skill's target kind, helper range and highlight
            // settings to the targeting coroutine.
            _pConfig.StartCoroutine(TargetingManager.Singleton.RequestTarget(cmd, sc.SkillTarget, sc.HelperRange, sc.HighlightTargets, null));
        }
    }
    #endregion
}
