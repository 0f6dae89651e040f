/// <summary>
/// Carries a list of client ID strings and then a list of integer tokens, under GameSessionKeys.
/// </summary>
public class GameSessionCmd : NetCmd
{
    public DataStringList mClientIDs = new DataStringList();
    public DataIntList mTokens = new DataIntList();

	public GameSessionCmd()
	{
        AddField(mClientIDs);
        AddField(mTokens);
        AssignCmdID(NetCmdEnum.GameSessionKeys);
	}
}
