/// <summary>
/// Melee damage to the formation is reduced while this lasts.
/// </summary>
public class Buff_MeleeResist : Buff
{
    public Buff_MeleeResist(float duration)
    {
        Duration = duration;
    }

    //this is for server
    public override void ApplyBuff()
    {
        TheBuffAgent.SetMeleeResist();
    }

    //this is for server
    public override void RemoveBuff()
    {
        base.RemoveBuff();
        // The flag stays set while another buff of this type remains on the formation.
        TheBuffAgent.VerifyMeleeResist();
    }
}
