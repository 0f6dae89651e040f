/// <summary>
/// Bonus damage against targets whose squad count compares to the attacker's own as the condition
/// says, e.g. GreaterThan hits harder on formations with more squads left than the attacker.
/// </summary>
public class Buff_SquadCountBonus : Buff_BonusDmg
{
    public Buff_SquadCountBonus(float duration, float damageMultiplier, ConditionalEnum condition)
    {
        Duration = duration;
        DamageMultiplier = damageMultiplier;
        _condition = condition;
    }

    public override bool HasSatisfiedCondition(Formation attacker, Formation target)
    {
        return Compare(target.PConfig.CurrentSquadCount, attacker.PConfig.CurrentSquadCount);
    }
}
