/// <summary>
/// Bonus damage against targets whose bounty (their size cost) compares to CriticalCount as the
/// condition says, e.g. GreaterThan 3 doubles damage on formations worth more than 3.
/// </summary>
public class Buff_BountyBonus : Buff_BonusDmg
{
    private int _criticalCount;

    public Buff_BountyBonus(float duration, float damageMultiplier, ConditionalEnum condition, int criticalCount)
    {
        Duration = duration;
        DamageMultiplier = damageMultiplier;
        _condition = condition;
        _criticalCount = criticalCount;
    }

    public override bool HasSatisfiedCondition(Formation attacker, Formation target)
    {
        return Compare(target.AssociatedSizeCost, _criticalCount);
    }
}
