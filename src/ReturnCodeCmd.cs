using UnityEngine;

/// <summary>
/// Carries one ReturnCodeEnum value from the server back to the client that sent a command.
/// </summary>
public class ReturnCodeCmd : NetCmd
{
    public DataUShort mCode = new DataUShort();

    public ReturnCodeCmd() : base()
    {
        AddField(mCode);
        AssignCmdID(NetCmdEnum.ReturnCode);
    }
}
