/// <summary>
/// Carries one byte list, mList, under the Gatcha command ID.
/// </summary>
public class GatchaCmd : NetCmd
{
    public DataByteList mList = new DataByteList();
    public GatchaCmd()
    {
        AddField(mList);
        AssignCmdID(NetCmdEnum.Gatcha);
    }
}
