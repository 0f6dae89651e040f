/*
 * Network command carrying an aim target point, success and forced-termination flags, and an int
 * target id, tagged with the AimPointCmd id.
 */
using UnityEngine;

public class AimPointCmd : NetCmd
{
    public DataVector3 mTargetPoints = new DataVector3();
    public DataBool mAimSuccess = new DataBool();
    public DataBool mForceTerminateAim = new DataBool();
    public DataInt mTargetId = new DataInt();

    #region
    public AimPointCmd() : base()
    {
        AddField(mTargetPoints);
        AddField(mAimSuccess);
        AddField(mForceTerminateAim);
        AddField(mTargetId);
       
        // NetCmdFactory.CreateCmd switches on this id to rebuild this type.
        AssignCmdID(NetCmdEnum.AimPointCmd);
    }
    #endregion
}
