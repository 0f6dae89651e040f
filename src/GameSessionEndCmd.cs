/// <summary>
/// A command with no fields; the GameSessionEnd ID alone is the message.
/// </summary>
public class GameSessionEndCmd : NetCmd
{
    public GameSessionEndCmd()
    {
        AssignCmdID(NetCmdEnum.GameSessionEnd);
    }
}
