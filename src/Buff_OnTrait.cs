/// <summary>
/// While it lasts, the effect's child effects hold on the formation if it has all the required
/// traits (or, inverted, if it lacks any of them).
/// </summary>
public class Buff_OnTrait : Buff
{
    private Traits _requiredTraits;
    private bool _inverseCondition;
    private bool _isActive;

    public Buff_OnTrait(float duration, Traits requiredTraits, bool inverseCondition)
    {
        Duration = duration;
        _requiredTraits = requiredTraits;
        _inverseCondition = inverseCondition;
    }

    //this is for server
    public override void ApplyBuff()
    {
        Traits myTraits = TheBuffAgent.TheFormationConfig.TheFormationStats.TheTraits;
        SetConditionMet(myTraits.Contains(_requiredTraits) != _inverseCondition);
    }

    //this is for server
    public override void RemoveBuff()
    {
        base.RemoveBuff();
        SetConditionMet(false);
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
