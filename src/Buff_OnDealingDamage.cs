/// <summary>
/// Each time the formation deals direct damage of the applicable type (All for any), the effect's
/// child effects fire on the damaged formation: targeted children hit it, and their area is centred
/// on it.
/// </summary>
public class Buff_OnDealingDamage : Buff
{
    private AttackType _applicableAttackType;

    public Buff_OnDealingDamage(float duration, AttackType applicableAttackType)
    {
        Duration = duration;
        _applicableAttackType = applicableAttackType;
    }

    //this is for server
    public override void ApplyBuff()
    {
        TheBuffAgent.OnDealingDamage += OnDealtDamage;
    }

    //this is for server
    public override void RemoveBuff()
    {
        base.RemoveBuff();
        TheBuffAgent.OnDealingDamage -= OnDealtDamage;
    }

    private void OnDealtDamage(Formation target, AttackType attackType)
    {
        if (_applicableAttackType == AttackType.All || _applicableAttackType == attackType)
        {
            TheEffect.ApplyChildEffects(target, target.GetPosition(), TeamID, ArmyNetId, SourceNetId, SourceElement);
        }
    }
}
