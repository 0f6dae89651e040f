/// <summary>
/// The formation cannot ambush while this lasts.
/// </summary>
public class Buff_DenyAmbush : Buff
{
    public Buff_DenyAmbush(float duration)
    {
        Duration = duration;
    }

    //this is for server
    public override void ApplyBuff()
    {
        TheBuffAgent.SetCannotAmbush();
    }

    //this is for server
    public override void RemoveBuff()
    {
        base.RemoveBuff();
        // The flag stays set while another buff of this type remains on the formation.
        TheBuffAgent.VerifyCannotAmbush();
    }
}
