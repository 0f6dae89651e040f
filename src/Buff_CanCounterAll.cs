/// <summary>
/// The formation counters every kind of attacker while this lasts.
/// </summary>
public class Buff_CanCounterAll : Buff
{
    public Buff_CanCounterAll(float duration)
    {
        Duration = duration;
    }

    //this is for server
    public override void ApplyBuff()
    {
        TheBuffAgent.SetCanCounterAll();
    }

    //this is for server
    public override void RemoveBuff()
    {
        base.RemoveBuff();
        // The flag stays set while another buff of this type remains on the formation.
        TheBuffAgent.VerifyCanCounterAll();
    }
}
