/// <summary>
/// Receives the commands that arrive at a connection entity's PropertyManager.
/// </summary>
public interface ICmdHandler
{
    void HandleCmd(NetCmd nc);
}
