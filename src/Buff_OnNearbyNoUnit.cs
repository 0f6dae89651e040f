using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// While no formation of the given unit type (judged from this formation's team) with the required
/// traits is within Distance of the formation (or, inverted, while one is), the effect's child
/// effects hold on it. A sphere trigger that follows the formation is checked every frame.
/// </summary>
public class Buff_OnNearbyNoUnit : Buff
{
    private float _distance;
    private TargetType _unitType;
    private Traits _requiredTraits;
    private bool _inverseCondition;
    private bool _isActive;
    private ContactTrigger _trigger;

    public Buff_OnNearbyNoUnit(float duration, float distance, TargetType unitType, Traits requiredTraits, bool inverseCondition)
    {
        Duration = duration;
        _distance = distance;
        _unitType = unitType;
        _requiredTraits = requiredTraits;
        _inverseCondition = inverseCondition;
    }

    //this is for server
    public override void ApplyBuff()
    {
        GameObject go = GameUtil.CreateGameObjectByPrefabPath("Common/Terrain Triggers/SphereTrigger");
        if (go == null)
        {
            Debug.LogError("Buff_OnNearbyNoUnit unable to instantiate sphere trigger");
            return;
        }
        go.transform.position = TheBuffAgent.GetFormation().gameObject.transform.position;
        GameUtil.AssignChildParent(go, TheBuffAgent.GetFormation().gameObject);
        _trigger = go.GetComponent(typeof(ContactTrigger)) as ContactTrigger;
        _trigger.SphereRadius = Mathf.Max(0.1f, _distance);
        _trigger.DurationToShutDown = float.PositiveInfinity;
        _trigger.OnUpdate += CheckNearby;
    }

    //this is for server
    public override void RemoveBuff()
    {
        base.RemoveBuff();
        if (_trigger != null)
        {
            _trigger.OnUpdate -= CheckNearby;
            _trigger.ShutdownTrigger();
        }
        SetConditionMet(false);
    }

    private void CheckNearby(List<Formation> formationsInContact, ContactTrigger ct)
    {
        Formation myFormation = TheBuffAgent.GetFormation();
        bool found = false;
        for (int i = 0; i < formationsInContact.Count && !found; i++)
        {
            Formation f = formationsInContact[i];
            found = f != myFormation
                && EffectManager.Singleton.IsValidTarget(myFormation.GetTeam(), f, _unitType)
                && f.PConfig.TheFormationStats.TheTraits.Contains(_requiredTraits);
        }
        SetConditionMet(found == _inverseCondition);
    }

    /// <summary>
    /// The child effects go on this formation when the condition starts to hold and come off when
    /// it stops; their own durations should outlast the buff.
    /// </summary>
    private void SetConditionMet(bool met)
    {
        if (met == _isActive)
        {
            return;
        }
        _isActive = met;
        TheEffect.HoldChildEffects(this, met);
    }
}
