/// <summary>
/// While the formation is idle and out of combat, the effect's child effects hold on it; they come
/// off when it enters combat again.
/// </summary>
public class Buff_OnOutOfCombat : Buff
{
    private bool _isActive;

    public Buff_OnOutOfCombat(float duration)
    {
        Duration = duration;
    }

    //this is for server
    public override void ApplyBuff()
    {
        TheBuffAgent.OnOutOfCombat += OnLeaveCombat;
        TheBuffAgent.OnEnterCombat += OnEnterCombat;
        // The agent raises OnOutOfCombat once per change, which may already have happened.
        Formation myFormation = TheBuffAgent.GetFormation();
        SetConditionMet(myFormation.IsIdling() && myFormation.IsOutOfCombat());
    }

    //this is for server
    public override void RemoveBuff()
    {
        base.RemoveBuff();
        TheBuffAgent.OnOutOfCombat -= OnLeaveCombat;
        TheBuffAgent.OnEnterCombat -= OnEnterCombat;
        SetConditionMet(false);
    }

    private void OnLeaveCombat(Formation formation)
    {
        SetConditionMet(true);
    }

    private void OnEnterCombat(Formation formation)
    {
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
