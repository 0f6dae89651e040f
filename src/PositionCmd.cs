/*
 * Command carrying a short net id and a Vector3 position, tagged with the PositionCmd id.
 */
using UnityEngine;

public class PositionCmd : NetCmd
{
    public DataShort mNetid = new DataShort();
    public DataVector3 mPos = new DataVector3();
    
    #region
    public PositionCmd() : base()
    {
        AddField(mNetid);
        AddField(mPos);
        AssignCmdID(NetCmdEnum.PositionCmd);
    }
    #endregion
}
