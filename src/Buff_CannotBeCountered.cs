/// <summary>
/// The formation cannot be countered while this lasts.
/// </summary>
public class Buff_CannotBeCountered : Buff
{
    public Buff_CannotBeCountered(float duration)
    {
        Duration = duration;
    }

    //this is for server
    public override void ApplyBuff()
    {
        TheBuffAgent.SetCannotBeCountered();
    }

    //this is for server
    public override void RemoveBuff()
    {
        base.RemoveBuff();
        // The flag stays set while another buff of this type remains on the formation.
        TheBuffAgent.VerifyCannotBeCountered();
    }
}
