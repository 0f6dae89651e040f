/*
 * Network commands for card play. Each constructor registers its data fields with AddField in a
 * fixed order, then sets a command ID with AssignCmdID. UseCardCmd and UseActiveSkillCmd extend
 * TargetingCmd, so the target and position fields come before their own field, and their
 * AssignCmdID call runs after the base constructor's TARGETING assignment.
 */
using UnityEngine;

public class PutCardInHandCmd : NetCmd
{
	public DataShort mArmyId = new DataShort();
	public DataByte mIndex = new DataByte();
	
	public PutCardInHandCmd() : base()
	{
		AddField(mArmyId);
		AddField(mIndex);
		AssignCmdID(NetCmdEnum.PUTCARDINHAND);
	}
}

public class DebugDrawCardCmd : NetCmd
{
	public DataShort mArmyId = new DataShort();
	public DataByte mIndex = new DataByte();
	public DataByte mUseIndex = new DataByte();
	public DebugDrawCardCmd() : base()
	{
		AddField(mArmyId);
		AddField(mIndex);
		AddField(mUseIndex);
		AssignCmdID(NetCmdEnum.DEBUGDRAWCARD);
	}
}



public class TargetingCmd : NetCmd
{
	public DataShort mTarget = new DataShort();
	public DataVector3 mPosition = new DataVector3();
	public TargetingCmd() : base()
	{
		AddField(mTarget);
		AddField(mPosition);
		AssignCmdID(NetCmdEnum.TARGETING);
	}
	/// <summary>
	/// Unlike the fields above, this property is not registered with AddField.
	/// </summary>
	public ServerSlot TheServerSlot {get; set;}
}

public class UseCardCmd : TargetingCmd
{
	public DataByte mIndex = new DataByte();
	public UseCardCmd ()
	{
		AddField(mIndex);
		AssignCmdID(NetCmdEnum.USECARD);
	}
}

public class UseActiveSkillCmd : TargetingCmd
{
	public DataShort mFormationNetId = new DataShort();
	public UseActiveSkillCmd ()
	{
		AddField(mFormationNetId);
		AssignCmdID(NetCmdEnum.USEACTIVESKILL);
	}
}

/// <summary>
/// Carries no fields; the command ID alone is the whole message.
/// </summary>
public class CardMulliganCmd : NetCmd
{
	public CardMulliganCmd() : base()
	{
		AssignCmdID(NetCmdEnum.USEMULLIGAN);
	}
}
