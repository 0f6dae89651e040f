/// <summary>
/// Sends a share of the damage the formation takes back to its attacker; the highest ratio among its
/// retribution buffs counts.
/// </summary>
public class Buff_Retribution : Buff
{
    public float Ratio { get; private set; }

    public Buff_Retribution(float duration, float ratio)
    {
        Duration = duration;
        Ratio = ratio;
    }

    //this is for server
    public override void ApplyBuff()
    {
        TheBuffAgent.SetRetributionRatio(Ratio);
    }

    //this is for server
    public override void RemoveBuff()
    {
        base.RemoveBuff();
        TheBuffAgent.ReComputeRetributionRatio();
    }
}
