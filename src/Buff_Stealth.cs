/// <summary>
/// The formation is stealthed while this lasts.
/// </summary>
public class Buff_Stealth : Buff
{
    public Buff_Stealth(float duration)
    {
        Duration = duration;
    }

    //this is for server
    public override void ApplyBuff()
    {
        TheBuffAgent.SetStealth();
    }

    //this is for server
    public override void RemoveBuff()
    {
        base.RemoveBuff();
        // The flag stays set while another buff of this type remains on the formation.
        TheBuffAgent.VerifyStealth();
    }
}
