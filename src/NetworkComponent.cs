using UnityEngine;

/// <summary>
/// The network end of a connection entity. Commands go from the owning client to the server and
/// back as RPC "C" on the entity's uLink view: the command id as a ushort, then its fields. The
/// receiving side rebuilds the command, notes this component as the way back (TheNetWork), and
/// hands it to the ICmdHandler set on the entity's PropertyManager (InputReciever on the server,
/// CmdFromServer on the client). The owning client acknowledges its connection once its copy
/// arrives.
/// </summary>
public class NetworkComponent : uLink.MonoBehaviour
{
    public int ULinkNetId
    {
        get
        {
            uLink.NetworkView view = networkView;
            return view == null ? 0 : view.viewID.id;
        }
    }

    public string GetNetTag()
    {
        return "@" + ULinkNetId;
    }

    public void SendToServer(NetCmd cmd)
    {
        networkView.RPC("C", uLink.RPCMode.Server, cmd.WriteNetCmd());
    }

    public void SendToClient(NetCmd cmd)
    {
        networkView.RPC("C", networkView.owner, cmd.WriteNetCmd());
    }

    public void SendReturnCode(ushort code)
    {
        ReturnCodeCmd rc = new ReturnCodeCmd();
        rc.mCode.Data = code;
        SendToClient(rc);
    }

    [RPC]
    void C(uLink.BitStream stream, uLink.NetworkMessageInfo info)
    {
        ushort cmdId = stream.Read<ushort>();
        NetCmd cmd = NetCmdManager.Singleton.CreateCmd(cmdId);
        if (cmd == null)
        {
            return;
        }
        cmd.ReadNetCmd(stream);
        cmd.TheNetWork = this;
        PropertyManager pm = GetComponent(typeof(PropertyManager)) as PropertyManager;
        if (pm == null || pm.TheCmdHandler == null)
        {
            Debug.LogError("NetworkComponent: no command handler on " + name + " for " + (NetCmdEnum)cmdId);
            return;
        }
        pm.TheCmdHandler.HandleCmd(cmd);
    }

    void uLink_OnNetworkInstantiate(uLink.NetworkMessageInfo info)
    {
        ConnectionSlot slot = GetComponent(typeof(ConnectionSlot)) as ConnectionSlot;
        if (!uLink.Network.isServer && networkView.isOwner && slot != null && slot.TheChannelType == NetChannel.Message)
        {
            SendToServer(new AcknowledgeConnection());
        }
    }
}
