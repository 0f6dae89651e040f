/*
 * Command sending one byte animation code, tagged with the AnimationCmd id.
 */
using UnityEngine;

public class AnimationCmd : NetCmd
{
    public DataByte mAnimationEnum = new DataByte();

    #region
    public AnimationCmd() : base()
    {
        AddField(mAnimationEnum);
        AssignCmdID(NetCmdEnum.AnimationCmd);
    }
    #endregion
}
