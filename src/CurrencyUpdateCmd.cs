/// <summary>
/// Carries an integer amount and then a currency type byte, under the CurrencyUpdate command ID.
/// </summary>
public class CurrencyUpdateCmd : NetCmd
{
    public DataInt mAmount = new DataInt();
    public DataByte mCurrencyType = new DataByte();

    public CurrencyUpdateCmd()
    {
        AddField(mAmount);
        AddField(mCurrencyType);
        AssignCmdID(NetCmdEnum.CurrencyUpdate);
    }
}
