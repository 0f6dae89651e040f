using UnityEngine;

/// <summary>
/// Turns received command ids into commands through the factory that registered itself.
/// </summary>
public class NetCmdManager
{
    public static readonly NetCmdManager Singleton = new NetCmdManager();

    public ICmdFactory AllCmdFactory { get; set; }

    public NetCmd CreateCmd(int cmdID)
    {
        if (AllCmdFactory == null)
        {
            Debug.LogError("NetCmdManager: no command factory for " + cmdID);
            return null;
        }
        return AllCmdFactory.CreateCmd(cmdID);
    }
}
