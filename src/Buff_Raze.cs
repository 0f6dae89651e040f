/// <summary>
/// The formation deals multiplied damage to buildings while this lasts.
/// </summary>
public class Buff_Raze : Buff
{
    public Buff_Raze(float duration)
    {
        Duration = duration;
    }

    //this is for server
    public override void ApplyBuff()
    {
        TheBuffAgent.SetRaze();
    }

    //this is for server
    public override void RemoveBuff()
    {
        base.RemoveBuff();
        // The flag stays set while another buff of this type remains on the formation.
        TheBuffAgent.VerifyRaze();
    }
}
