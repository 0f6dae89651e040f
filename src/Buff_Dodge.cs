/// <summary>
/// Gives the formation a percent chance to dodge hits; the highest chance among its dodge buffs counts.
/// </summary>
public class Buff_Dodge : Buff
{
    public int TheDodgeChance { get; private set; }

    public Buff_Dodge(float duration, int dodgeChance)
    {
        Duration = duration;
        TheDodgeChance = dodgeChance;
    }

    //this is for server
    public override void ApplyBuff()
    {
        TheBuffAgent.SetDodge(TheDodgeChance);
    }

    //this is for server
    public override void RemoveBuff()
    {
        base.RemoveBuff();
        TheBuffAgent.ReComputeDodge();
    }
}
