/// <summary>
/// Hostile card effects are blocked on the formation while this lasts.
/// </summary>
public class Buff_ImmuneAllEffects : Buff
{
    public Buff_ImmuneAllEffects(float duration)
    {
        Duration = duration;
    }

    //this is for server
    public override void ApplyBuff()
    {
        TheBuffAgent.BlockAllEffects();
    }

    //this is for server
    public override void RemoveBuff()
    {
        base.RemoveBuff();
        // The flag stays set while another buff of this type remains on the formation.
        TheBuffAgent.VerifyBlockAllEffects();
    }
}
