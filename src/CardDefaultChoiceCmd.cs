/// <summary>
/// Carries a single byte choice, mChoice, under the CardDefaultChoice command ID.
/// </summary>
public class CardDefaultChoiceCmd : NetCmd
{
	public DataByte mChoice = new DataByte();

	public CardDefaultChoiceCmd()
	{
        AddField(mChoice);
        AssignCmdID(NetCmdEnum.CardDefaultChoice);
	}
}
