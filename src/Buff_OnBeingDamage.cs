/// <summary>
/// Each time the formation is damaged by an attack of the applicable type (All for any), the
/// effect's child effects fire on the attacker: targeted children hit the attacker, and their area is
/// centred on it.
/// </summary>
public class Buff_OnBeingDamage : Buff
{
    private AttackType _applicableAttackType;

    public Buff_OnBeingDamage(float duration, AttackType applicableAttackType)
    {
        Duration = duration;
        _applicableAttackType = applicableAttackType;
    }

    //this is for server
    public override void ApplyBuff()
    {
        TheBuffAgent.OnBeingDamaged += OnDamaged;
    }

    //this is for server
    public override void RemoveBuff()
    {
        base.RemoveBuff();
        TheBuffAgent.OnBeingDamaged -= OnDamaged;
    }

    // Set while a hit back is dealt, so that, as with retribution, a hit back is never hit back in turn.
    private static bool _hittingBack;

    private void OnDamaged(Formation attacker, AttackType attackType)
    {
        if (!_hittingBack && (_applicableAttackType == AttackType.All || _applicableAttackType == attackType))
        {
            _hittingBack = true;
            try
            {
                TheEffect.ApplyChildEffects(attacker, attacker.GetPosition(), TeamID, ArmyNetId, SourceNetId, SourceElement);
            }
            finally
            {
                _hittingBack = false;
            }
        }
    }
}
