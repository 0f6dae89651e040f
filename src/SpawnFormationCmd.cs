/*
 * Command requesting a formation spawn: an int army id, a byte formation type and a Vector3
 * position, tagged with the SpawnFormationCmd id.
 */
using UnityEngine;

public class SpawnFormationCmd : NetCmd
{
    public DataInt mArmyId = new DataInt();
    public DataByte mFormationType = new DataByte();
    public DataVector3 mPosition = new DataVector3();

    #region
    public SpawnFormationCmd()
        : base()
    {
        AddField(mArmyId);
        AddField(mFormationType);
        AddField(mPosition);
        AssignCmdID(NetCmdEnum.SpawnFormationCmd);
    }
    #endregion
}
