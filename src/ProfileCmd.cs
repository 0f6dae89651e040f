/// <summary>
/// Carries a player profile as thirteen fields registered in a fixed order: ClientID as a string,
/// Money as an int, Ticket as a short, Exp as an int, Lvl as a byte, and Win and Lose as shorts.
/// Six int totals follow, for spell, unit and building cards used, capture points, formation kills
/// and formations lost. The byte and short fields are limited to their types' ranges, for example
/// Lvl to 255.
/// </summary>
public class ProfileCmd : NetCmd
{
    public DataString ClientID = new DataString();
    public DataInt Money = new DataInt();
    public DataShort Ticket = new DataShort();
    public DataInt Exp = new DataInt();
    public DataByte Lvl = new DataByte();
    public DataShort Win = new DataShort();
    public DataShort Lose = new DataShort();

    public DataInt TotalSpellCardUsed = new DataInt();
    public DataInt TotalUnitCardUsed = new DataInt();
    public DataInt TotalBuildingCardUsed = new DataInt();
    public DataInt TotalCapturePt = new DataInt();
    public DataInt TotalFormKill = new DataInt();
    public DataInt TotalFormLost = new DataInt();

    public ProfileCmd()
	{
        AddField(ClientID);
        AddField(Money);
        AddField(Ticket);
        AddField(Exp);
        AddField(Lvl);
        AddField(Win);
        AddField(Lose);
        AddField(TotalSpellCardUsed);
        AddField(TotalUnitCardUsed);
        AddField(TotalBuildingCardUsed);
        AddField(TotalCapturePt);
        AddField(TotalFormKill);
        AddField(TotalFormLost);
        AssignCmdID(NetCmdEnum.Profile);
	}
}
