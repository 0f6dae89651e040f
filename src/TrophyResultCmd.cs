/// <summary>
/// Carries four unsigned short trophy values, mTrophy1 to mTrophy4, registered in that order under
/// the TrophyResult command ID.
/// </summary>
public class TrophyResultCmd : NetCmd
{
    public DataUShort mTrophy1 = new DataUShort();
    public DataUShort mTrophy2 = new DataUShort();
    public DataUShort mTrophy3 = new DataUShort();
    public DataUShort mTrophy4 = new DataUShort();

    public TrophyResultCmd()
    {
        AddField(mTrophy1);
        AddField(mTrophy2);
        AddField(mTrophy3);
        AddField(mTrophy4);
        AssignCmdID(NetCmdEnum.TrophyResult);
    }
}
