/// <summary>
/// The formation cannot restore health while this lasts.
/// </summary>
public class Buff_CannotHeal : Buff
{
    public Buff_CannotHeal(float duration)
    {
        Duration = duration;
    }

    //this is for server
    public override void ApplyBuff()
    {
        TheBuffAgent.SetCannotHeal();
    }

    //this is for server
    public override void RemoveBuff()
    {
        base.RemoveBuff();
        // The flag stays set while another buff of this type remains on the formation.
        TheBuffAgent.VerifyCannotHeal();
    }
}
