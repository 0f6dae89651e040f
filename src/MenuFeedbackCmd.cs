/// <summary>
/// Carries one feedback byte under the MenuFeedback command ID.
/// </summary>
public class MenuFeedbackCmd : NetCmd
{
	public DataByte mFeedbackEnum = new DataByte();

	public MenuFeedbackCmd()
	{
        AddField(mFeedbackEnum);
        AssignCmdID(NetCmdEnum.MenuFeedback);
	}
}
