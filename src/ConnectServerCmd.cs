/// <summary>
/// Carries a server IP string, an integer port and an integer token, in that order, under the
/// ConnectServer ID.
/// </summary>
public class ConnectServerCmd : NetCmd
{
    public DataString mServerIP = new DataString();
    public DataInt mPort = new DataInt();
    public DataInt mToken = new DataInt();

	public ConnectServerCmd()
	{
        AddField(mServerIP);
        AddField(mPort);
        AddField(mToken);
        AssignCmdID(NetCmdEnum.ConnectServer);
	}
}
