/// <summary>
/// A command with no fields; the QueueNewGame ID alone is the message.
/// </summary>
public class QueueNewGameCmd : NetCmd
{
    public QueueNewGameCmd()
    {
        AssignCmdID(NetCmdEnum.QueueNewGame);
    }
}
