public class Buff_Revealed : Buff
{
    public Buff_Revealed(float duration)
    {
        Duration = duration;
    }

    //this is for server
    public override void ApplyBuff()
    {
        Formation myTroop = TheBuffAgent.GetFormation();
        // Registers the buff's source so the formation is revealed to it while the buff lasts.
        myTroop.AddRevealSource(this.SourceNetId);
    }

    //this is for server
    public override void RemoveBuff()
    {
        base.RemoveBuff();
        // Removes only this buff's claim; the agent then checks whether the formation should still
        // be revealed from this source.
        TheBuffAgent.VerifyRevealSource(SourceNetId);
    }
}
