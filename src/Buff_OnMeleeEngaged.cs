/// <summary>
/// Each time the formation enters a melee in the affected role (NONE for either), the effect's child
/// effects fire on the side of the engagement in the proc role: the formation itself when that is
/// its own role or NONE, else the formation it engaged.
/// </summary>
public class Buff_OnMeleeEngaged : Buff
{
    private MeleeEngageRoles _affectedUnitRole;
    private MeleeEngageRoles _childEffectsProcOnRole;

    public Buff_OnMeleeEngaged(float duration, MeleeEngageRoles affectedUnitRole, MeleeEngageRoles childEffectsProcOnRole)
    {
        Duration = duration;
        _affectedUnitRole = affectedUnitRole;
        _childEffectsProcOnRole = childEffectsProcOnRole;
    }

    //this is for server
    public override void ApplyBuff()
    {
        TheBuffAgent.OnMeleeEngaging += OnEngaging;
        TheBuffAgent.OnBeingMeleeEngaged += OnBeingEngaged;
    }

    //this is for server
    public override void RemoveBuff()
    {
        base.RemoveBuff();
        TheBuffAgent.OnMeleeEngaging -= OnEngaging;
        TheBuffAgent.OnBeingMeleeEngaged -= OnBeingEngaged;
    }

    private void OnEngaging(Formation defender)
    {
        OnEngaged(defender, MeleeEngageRoles.Attacker);
    }

    private void OnBeingEngaged(Formation attacker)
    {
        OnEngaged(attacker, MeleeEngageRoles.Defender);
    }

    private void OnEngaged(Formation otherFormation, MeleeEngageRoles myRole)
    {
        if (_affectedUnitRole != MeleeEngageRoles.NONE && _affectedUnitRole != myRole)
        {
            return;
        }
        Formation reference = otherFormation;
        if (_childEffectsProcOnRole == MeleeEngageRoles.NONE || _childEffectsProcOnRole == myRole)
        {
            reference = TheBuffAgent.GetFormation();
        }
        TheEffect.ApplyChildEffects(reference, reference.GetPosition(), TeamID, ArmyNetId, SourceNetId, SourceElement);
    }
}
