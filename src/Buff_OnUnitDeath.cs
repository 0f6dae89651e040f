using UnityEngine;

/// <summary>
/// Each time another formation of the given unit type (judged from this formation's team) dies
/// within DeathRange of it, the effect's child effects fire on this formation.
/// </summary>
public class Buff_OnUnitDeath : Buff
{
    private TargetType _unitType;
    private float _deathRange;

    public Buff_OnUnitDeath(float duration, TargetType unitType, float deathRange)
    {
        Duration = duration;
        _unitType = unitType;
        _deathRange = deathRange;
    }

    //this is for server
    public override void ApplyBuff()
    {
        TheBuffAgent.OnUnitDeath += OnDeath;
    }

    //this is for server
    public override void RemoveBuff()
    {
        base.RemoveBuff();
        TheBuffAgent.OnUnitDeath -= OnDeath;
    }

    private void OnDeath(Formation deadFormation)
    {
        Formation myFormation = TheBuffAgent.GetFormation();
        if (deadFormation == myFormation
            || !EffectManager.Singleton.IsValidTarget(myFormation.GetTeam(), deadFormation, _unitType, false))
        {
            return;
        }
        // Squared distances, so the default infinite range takes any death.
        if (Vector3.SqrMagnitude(deadFormation.GetPosition() - myFormation.GetPosition()) > _deathRange * _deathRange)
        {
            return;
        }
        TheEffect.ApplyChildEffects(myFormation, myFormation.GetPosition(), TeamID, ArmyNetId, SourceNetId, SourceElement);
    }
}
