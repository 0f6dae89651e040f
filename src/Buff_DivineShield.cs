/// <summary>
/// Hostile card effects are blocked on the formation while this lasts; each block fires the
/// effect's child effects on the shielded formation.
/// </summary>
public class Buff_DivineShield : Buff
{
    public Buff_DivineShield(float duration)
    {
        Duration = duration;
    }

    //this is for server
    public override void ApplyBuff()
    {
        TheBuffAgent.HasDivineShield = true;
        TheBuffAgent.GetFormation().OnBlockHostileEffect += OnBlock;
    }

    //this is for server
    public override void RemoveBuff()
    {
        base.RemoveBuff();
        TheBuffAgent.GetFormation().OnBlockHostileEffect -= OnBlock;
        // The agent keeps no count of shields, so the last one to go down clears the flag.
        TheBuffAgent.HasDivineShield = false;
    }

    private void OnBlock(Formation formation)
    {
        TheEffect.ApplyChildEffects(formation, formation.GetPosition(), TeamID, ArmyNetId, SourceNetId, SourceElement);
    }
}
