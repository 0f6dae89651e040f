using UnityEngine;

/// <summary>
/// Tells the ordering client that a formation dropped its order because it cannot move.
/// </summary>
public class UnitCannotMoveTaskAbortCmd : NetCmd
{
    public DataInt mFormationID = new DataInt();

    public UnitCannotMoveTaskAbortCmd() : base()
    {
        AddField(mFormationID);
        AssignCmdID(NetCmdEnum.UnitCannotMoveTaskAbortCmd);
    }
}
