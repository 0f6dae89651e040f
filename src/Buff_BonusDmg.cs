/// <summary>
/// Base of the bonus damage buffs: the formation's hits on a target that meets the buff's condition
/// are multiplied by DamageMultiplier (FormationBuffAgent.GetDamageMultiplier).
/// </summary>
public abstract class Buff_BonusDmg : Buff
{
    public float DamageMultiplier { get; protected set; }
    protected ConditionalEnum _condition;

    public abstract bool HasSatisfiedCondition(Formation attacker, Formation target);

    //this is for server
    public override void ApplyBuff()
    {
        // Nothing to set: the multiplier is read from the buff on each hit.
    }

    protected bool Compare(float value, float reference)
    {
        switch (_condition)
        {
            case ConditionalEnum.GreaterThan:
                return value > reference;
            case ConditionalEnum.LesserThan:
                return value < reference;
            default:
                return value == reference;
        }
    }
}
