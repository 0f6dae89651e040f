using UnityEngine;

/// <summary>
/// Tells clients that a team lost health: the team net id, the amount, the TeamHealthDeductEnum
/// reason and the actor that caused it, each as a byte.
/// </summary>
public class TeamHealthDeductionCmd : NetCmd
{
    public DataByte mTargetTeam = new DataByte();
    public DataByte mDeductValue = new DataByte();
    public DataByte mDeductType = new DataByte();
    public DataByte mActor = new DataByte();

    public TeamHealthDeductionCmd() : base()
    {
        AddField(mTargetTeam);
        AddField(mDeductValue);
        AddField(mDeductType);
        AddField(mActor);
        AssignCmdID(NetCmdEnum.TeamHealthDeductionCmd);
    }

    public void CopyValue(TeamHealthDeductionCmd other)
    {
        mTargetTeam.Data = other.mTargetTeam.Data;
        mDeductValue.Data = other.mDeductValue.Data;
        mDeductType.Data = other.mDeductType.Data;
        mActor.Data = other.mActor.Data;
    }
}
