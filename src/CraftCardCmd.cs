/// <summary>
/// Carries one card ID byte, so IDs range from 0 to 255, under the CraftCard ID.
/// </summary>
public class CraftCardCmd : NetCmd
{
	public DataByte mCardId = new DataByte();

    public CraftCardCmd()
   {
        AddField(mCardId);
        AssignCmdID(NetCmdEnum.CraftCard);
   }
}
