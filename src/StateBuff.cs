/// <summary>
/// Puts the formation in the given states (trapped, disarmed, confused) while it lasts. The agent
/// rebuilds its state mask by calling ApplyBuff on every StateBuff it holds.
/// </summary>
public class StateBuff : Buff
{
    public State TheState;

    public StateBuff(float duration, State state)
    {
        Duration = duration;
        TheState = state;
    }

    //this is for server
    public override void ApplyBuff()
    {
        if ((TheState & State.Trapped) != 0)
        {
            TheBuffAgent.SetTrapped();
        }
        if ((TheState & State.Disarmed) != 0)
        {
            TheBuffAgent.SetDisarm();
        }
        if ((TheState & State.Confused) != 0)
        {
            TheBuffAgent.SetConfused();
        }
        // The mask is sent to the formation on the agent's next update.
        TheBuffAgent.IsStateDirty = true;
    }

    //this is for server
    public override void RemoveBuff()
    {
        base.RemoveBuff();
        TheBuffAgent.IsStateDirty = true;
    }
}
