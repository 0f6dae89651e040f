/// <summary>
/// The formation takes no combat damage while this lasts.
/// </summary>
public class Buff_Invulnerable : Buff
{
    public Buff_Invulnerable(float duration)
    {
        Duration = duration;
    }

    //this is for server
    public override void ApplyBuff()
    {
        TheBuffAgent.SetInvulnerable();
    }

    //this is for server
    public override void RemoveBuff()
    {
        base.RemoveBuff();
        // The flag stays set while another buff of this type remains on the formation.
        TheBuffAgent.VerifyInvulnerable();
    }
}
