/*
 * Command carrying one quaternion pose, tagged with the PoseCmd id.
 */
using UnityEngine;

public class PoseCmd : NetCmd
{
    public DataQuaternion mPose = new DataQuaternion();

    #region
    public PoseCmd()
        : base()
    {
        AddField(mPose);
        AssignCmdID(NetCmdEnum.PoseCmd);
    }
    #endregion
}
