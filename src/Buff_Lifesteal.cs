/// <summary>
/// The formation heals by a share of the damage it deals; ratios of several buffs add up.
/// </summary>
public class Buff_Lifesteal : Buff
{
    private float _ratio;

    public Buff_Lifesteal(float duration, float lifeStealRatio)
    {
        Duration = duration;
        _ratio = lifeStealRatio;
    }

    //this is for server
    public override void ApplyBuff()
    {
        TheBuffAgent.ModifyLifeStealRatio(_ratio);
    }

    //this is for server
    public override void RemoveBuff()
    {
        base.RemoveBuff();
        TheBuffAgent.ModifyLifeStealRatio(-_ratio);
    }
}
