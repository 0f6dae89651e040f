/// <summary>
/// Carries one boolean pass flag under the LobbyAccVerifyRes command ID.
/// </summary>
public class LobbyAccVerifyCmd : NetCmd
{
	public DataBool mPass = new DataBool();

	public LobbyAccVerifyCmd()
	{
        AddField(mPass);
        AssignCmdID(NetCmdEnum.LobbyAccVerifyRes);
	}
}
