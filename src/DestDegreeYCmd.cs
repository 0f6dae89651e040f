/*
 * Command carrying a short net id and a byte Y degree value, tagged with the DestDegreeYCmd id.
 */
using UnityEngine;

public class DestDegreeYCmd : NetCmd
{
    public DataShort mNetid = new DataShort();
    public DataByte mDegree = new DataByte();

    #region
    public DestDegreeYCmd()
        : base()
    {
        AddField(mNetid);
        AddField(mDegree);
        AssignCmdID(NetCmdEnum.DestDegreeYCmd);
    }
    #endregion
}
