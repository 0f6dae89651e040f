/// <summary>
/// Base of the buffs that change the formation's stats. The agent rebuilds its stat totals from base
/// values by calling ApplyBuff on every StatBuff it holds, so ApplyBuff only adds onto the totals
/// (FormationBuffAgent.Apply*Mod) and marks them dirty; removing the buff marks them dirty so the
/// totals are rebuilt without it.
/// </summary>
public abstract class StatBuff : Buff
{
    //this is for server
    public override void RemoveBuff()
    {
        base.RemoveBuff();
        TheBuffAgent.IsStatsDirty = true;
    }
}
