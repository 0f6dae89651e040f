/// <summary>
/// Carries one boolean, mQuited, under the QuitQueueStatus command ID.
/// </summary>
public class QuitQueueStatusCmd : NetCmd
{
    public DataBool mQuited = new DataBool();

    public QuitQueueStatusCmd()
    {
        AddField(mQuited);
        AssignCmdID(NetCmdEnum.QuitQueueStatus);
    }
}
