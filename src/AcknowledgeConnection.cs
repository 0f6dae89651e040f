using UnityEngine;

/// <summary>
/// Sent by a client once its own connection entity has arrived; no payload, only the id.
/// </summary>
public class AcknowledgeConnection : NetCmd
{
    public AcknowledgeConnection() : base()
    {
        AssignCmdID(NetCmdEnum.AcknowledgeConnection);
    }
}
