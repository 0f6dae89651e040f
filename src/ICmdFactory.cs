/// <summary>
/// Builds an empty command for a command id, ready to read its fields.
/// </summary>
public interface ICmdFactory
{
    NetCmd CreateCmd(int cmdID);
}
