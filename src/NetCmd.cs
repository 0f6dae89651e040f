using UnityEngine;

/// <summary>
/// A command: its id and the fields its constructor adds. On the wire it is the id as a ushort
/// and then the fields in order. TheNetWork is the connection a received command came through,
/// so an answer can go back the same way.
/// </summary>
public class NetCmd : DataBlock
{
    public DataUShort CmdID = new DataUShort();

    public NetworkComponent TheNetWork { get; set; }

    public NetCmd()
    {
    }

    /// <summary>
    /// A derived command calls this again to overwrite its base's id.
    /// </summary>
    protected void AssignCmdID(NetCmdEnum id)
    {
        CmdID.Data = (ushort)id;
    }

    /// <summary>
    /// Reads the fields; the id before them has already been read to create this command.
    /// </summary>
    public void ReadNetCmd(uLink.BitStream stream)
    {
        ReadFields(stream);
    }

    public uLink.BitStream WriteNetCmd()
    {
        uLink.BitStream stream = new uLink.BitStream(false);
        stream.Write<ushort>(CmdID.Data);
        WriteFields(stream);
        return stream;
    }

    /// <summary>
    /// Sends this command to a lobby peer as RPC "L".
    /// </summary>
    public void SendLobbyRPC(uLobby.LobbyPeer peer)
    {
        uLobby.Lobby.RPC("L", peer, WriteNetCmd());
    }

    /// <summary>
    /// Sends this command to every client through its reliable connection entity.
    /// </summary>
    public void SendToAllClients()
    {
        for (int i = 0; i < ConnectionPairSystem.Singleton.AllConnections.Count; i++)
        {
            ConnectionSlot cs = ConnectionPairSystem.Singleton.AllConnections[i];
            if (cs.TheChannelType == NetChannel.Message)
            {
                cs.TheNetworkComponent.SendToClient(this);
            }
        }
    }

    public void print()
    {
        Debug.Log(ToString());
    }
}
