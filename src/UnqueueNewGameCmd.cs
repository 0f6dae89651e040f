/// <summary>
/// A command with no fields; the UnqueueNewGame ID alone is the message.
/// </summary>
public class UnqueueNewGameCmd : NetCmd
{
    public UnqueueNewGameCmd()
    {
        AssignCmdID(NetCmdEnum.UnqueueNewGame);
    }
}
