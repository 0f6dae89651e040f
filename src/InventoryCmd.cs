/// <summary>
/// Carries one DataCardIDCountList, mList, under the Inventory command ID.
/// </summary>
public class InventoryCmd : NetCmd
{
    public DataCardIDCountList mList = new DataCardIDCountList();
    public InventoryCmd()
    {
        AddField(mList);
        AssignCmdID(NetCmdEnum.Inventory);
    }
}
