/// <summary>
/// Carries an authentication code string and then an integer issuer ID, under the Authentication
/// command ID.
/// </summary>
public class AuthenticationCmd : NetCmd
{
    public DataString mAuthenCode = new DataString();
    public DataInt    mIssuerId   = new DataInt();

	public AuthenticationCmd()
	{
        AddField(mAuthenCode);
        AddField(mIssuerId);
        AssignCmdID(NetCmdEnum.Authentication);
	}
}
