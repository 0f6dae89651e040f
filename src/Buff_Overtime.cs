using UnityEngine;

/// <summary>
/// Changes the formation's health and morale every Period seconds by the per-tick totals that
/// EFFECT_OVERTIME gathers from its child effects; a positive total heals or restores, a negative
/// one damages.
/// </summary>
public class Buff_Overtime : Buff
{
    public float HealthOT;
    public float HealthPercentOT;
    public float MoraleOT;
    public float Period;
    public float TimeToNextTick;

    public Buff_Overtime(float duration, float tickInterval)
    {
        Duration = duration;
        Period = tickInterval;
        TimeToNextTick = tickInterval;
    }

    //this is for server
    public override void ApplyBuff()
    {
        // The agent's running totals only tell clients whether health and morale go up or down.
        TheBuffAgent.UpdateHealthOTIncrement(HealthOT, HealthPercentOT);
        TheBuffAgent.UpdateMoraleOTIncrement(MoraleOT);
    }

    //this is for server
    public override void RemoveBuff()
    {
        base.RemoveBuff();
        TheBuffAgent.UpdateHealthOTIncrement(-HealthOT, -HealthPercentOT);
        TheBuffAgent.UpdateMoraleOTIncrement(-MoraleOT);
    }

    public void ProcessTick()
    {
        FormationPropertyConfigurator fpc = TheBuffAgent.TheFormationConfig;
        // The percent part is a fraction of max health: 0.1 against 500 max health is 50.
        float health = HealthOT + HealthPercentOT * fpc.GetMaxHealth();
        if (health > 0)
        {
            fpc.RestoreHealth(health);
        }
        else if (health < 0)
        {
            Army army = null;
            GameObject armyObject = NetEntitySystem.Singleton.GetNetEntityGameObject(ArmyNetId);
            if (armyObject != null)
            {
                army = armyObject.GetComponent<ArmyPropertyConfigurator>().TheArmy;
            }
            TheBuffAgent.GetFormation().TakeCombatDamageFrom(null, -health, army, false, false, SourceElement);
        }

        if (MoraleOT > 0)
        {
            fpc.RecoverMorale(MoraleOT);
        }
        else if (MoraleOT < 0)
        {
            fpc.TakeMoraleDamage(-MoraleOT);
        }
    }
}
