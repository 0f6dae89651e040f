using UnityEngine;

/// <summary>
/// Tells clients to play a formation's morale shock effects.
/// </summary>
public class FormationMoraleShockCmd : NetCmd
{
    public DataInt mFormationID = new DataInt();

    public FormationMoraleShockCmd() : base()
    {
        AddField(mFormationID);
        AssignCmdID(NetCmdEnum.FormationMoraleShockCmd);
    }
}
