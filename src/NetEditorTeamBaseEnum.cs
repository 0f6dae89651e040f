/// <summary>
/// Team base choice for network editor objects; None is zero.
/// </summary>
public enum NetEditorTeamBaseEnum
{
    None,
    TeamBase1,
    TeamBase2,
};
