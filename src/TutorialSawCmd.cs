/// <summary>
/// A command with no fields; the TutorialSaw ID alone is the message.
/// </summary>
public class TutorialSawCmd : NetCmd
{
    public TutorialSawCmd()
    {
        AssignCmdID(NetCmdEnum.TutorialSaw);
    }
}
