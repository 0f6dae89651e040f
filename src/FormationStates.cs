/// <summary>
/// Formation control states; NORMAL is zero and the default.
/// </summary>
public enum FormationStates
{
    NORMAL,
    CONFUSED,
    TRAPPED,
    DISARM
}
