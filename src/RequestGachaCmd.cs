/// <summary>
/// Carries one gacha type byte under the RequestGacha command ID.
/// </summary>
public class RequestGachaCmd : NetCmd
{
    public DataByte mGachaType = new DataByte();
	public RequestGachaCmd()
    {
        AddField(mGachaType);
        AssignCmdID(NetCmdEnum.RequestGacha);
    }
}
