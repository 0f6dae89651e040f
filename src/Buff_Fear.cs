/// <summary>
/// The formation strikes fear: the foes it attacks in melee lose morale while this lasts.
/// </summary>
public class Buff_Fear : Buff
{
    public Buff_Fear(float duration)
    {
        Duration = duration;
    }

    //this is for server
    public override void ApplyBuff()
    {
        TheBuffAgent.SetFear();
    }

    //this is for server
    public override void RemoveBuff()
    {
        base.RemoveBuff();
        // The flag stays set while another buff of this type remains on the formation.
        TheBuffAgent.VerifyFear();
    }
}
