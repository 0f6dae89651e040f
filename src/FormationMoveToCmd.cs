/*
 * Command carrying a formation's short net id and a destination Vector3, tagged with the
 * FormationMoveToCmd id.
 */
using UnityEngine;

public class FormationMoveToCmd : NetCmd
{
    public DataShort mNetid = new DataShort();
    public DataVector3 mPos = new DataVector3();

    #region
    public FormationMoveToCmd() : base()
    {
        AddField(mNetid);
        AddField(mPos);
        AssignCmdID(NetCmdEnum.FormationMoveToCmd);
    }
    #endregion

}
