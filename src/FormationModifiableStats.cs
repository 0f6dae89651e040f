/// <summary>
/// Formation stats that modifiers may change, from attack to vision range.
/// </summary>
public enum FormationModifiableStats
{
    ATTACK,
    HEALTH,
    ATTACKSPEED,
    MOVEMENTSPEED,
    MORALEPENALTYRATIO,
    SIZECOST,
    VISIONRANGE,
}
