/// <summary>
/// Ranged and spell damage to the formation is reduced while this lasts.
/// </summary>
public class Buff_Ethereal : Buff
{
    public Buff_Ethereal(float duration)
    {
        Duration = duration;
    }

    //this is for server
    public override void ApplyBuff()
    {
        TheBuffAgent.SetEthereal();
    }

    //this is for server
    public override void RemoveBuff()
    {
        base.RemoveBuff();
        // The flag stays set while another buff of this type remains on the formation.
        TheBuffAgent.VerifyEthereal();
    }
}
