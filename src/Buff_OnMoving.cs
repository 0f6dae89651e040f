/// <summary>
/// While the formation moves (or, inverted, while it stands still), the effect's child effects
/// hold on it.
/// </summary>
public class Buff_OnMoving : Buff
{
    private bool _inverseCondition;
    private bool _isActive;

    public Buff_OnMoving(float duration, bool inverseCondition)
    {
        Duration = duration;
        _inverseCondition = inverseCondition;
    }

    //this is for server
    public override void ApplyBuff()
    {
        TheBuffAgent.OnUnitMove += OnMove;
        TheBuffAgent.OnUnitStopMoving += OnStop;
        SetConditionMet(TheBuffAgent.HasTriggeredMoving != _inverseCondition);
    }

    //this is for server
    public override void RemoveBuff()
    {
        base.RemoveBuff();
        TheBuffAgent.OnUnitMove -= OnMove;
        TheBuffAgent.OnUnitStopMoving -= OnStop;
        SetConditionMet(false);
    }

    private void OnMove(Formation formation)
    {
        SetConditionMet(!_inverseCondition);
    }

    private void OnStop(Formation formation)
    {
        SetConditionMet(_inverseCondition);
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
