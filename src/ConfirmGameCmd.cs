/// <summary>
/// Carries one integer match ID under the ConfirmGame command ID.
/// </summary>
public class ConfirmGameCmd : NetCmd
{
    public DataInt mMatchID = new DataInt();

	public ConfirmGameCmd()
	{
        AddField(mMatchID);
        AssignCmdID(NetCmdEnum.ConfirmGame);
	}
}
