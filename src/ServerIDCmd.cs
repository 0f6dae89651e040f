/// <summary>
/// Carries one server ID string under the ServerIDCmd command ID.
/// </summary>
public class ServerIDCmd : NetCmd
{
    public DataString mServerId = new DataString();

	public ServerIDCmd()
	{
        AddField(mServerId);
        AssignCmdID(NetCmdEnum.ServerIDCmd);
	}
}
