using UnityEngine;

/// <summary>
/// Tells clients to warp a formation's members to a position.
/// </summary>
public class FormationTeleportCmd : NetCmd
{
    public DataInt mFormationID = new DataInt();
    public DataVector3 mPosition = new DataVector3();

    public FormationTeleportCmd() : base()
    {
        AddField(mFormationID);
        AddField(mPosition);
        AssignCmdID(NetCmdEnum.FormationTeleportCmd);
    }
}
