/// <summary>
/// Carries one DataCardIDCountList, mList, under the Cards command ID.
/// </summary>
public class CardsCmd : NetCmd
{
    public DataCardIDCountList mList = new DataCardIDCountList();
    public CardsCmd()
    {
        AddField(mList);
        AssignCmdID(NetCmdEnum.Cards);
    }
}
