/// <summary>
/// New hostile durational effects are turned away from the formation while this lasts.
/// </summary>
public class Buff_ImmuneDurational : Buff
{
    public Buff_ImmuneDurational(float duration)
    {
        Duration = duration;
    }

    //this is for server
    public override void ApplyBuff()
    {
        TheBuffAgent.BlockNewHostile();
    }

    //this is for server
    public override void RemoveBuff()
    {
        base.RemoveBuff();
        TheBuffAgent.VerifyBlockHostile();
    }
}
