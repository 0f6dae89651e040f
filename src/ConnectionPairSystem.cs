/*
 * Keeps each connection slot once in AllConnections and its game object once in NetEntitySystem's
 * Connections list, and registering or unregistering updates both lists together.
 * NetCmd.SendToAllClients walks AllConnections.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Every connection entity of this side, kept under the "ConnectionEntities" root.
/// </summary>
public class ConnectionPairSystem
{
    public static readonly ConnectionPairSystem Singleton = new ConnectionPairSystem();

    public List<ConnectionSlot> AllConnections = new List<ConnectionSlot>();

    public void RegisterToRoot(ConnectionSlot slot)
    {
        // FindObject creates the root when it is missing, so the slot always gets a parent.
        GameUtil.AssignChildParent(slot.gameObject, GameUtil.FindObject("ConnectionEntities"));
        if (!AllConnections.Contains(slot))
        {
            AllConnections.Add(slot);
        }
        if (!NetEntitySystem.Singleton.Connections.Contains(slot.gameObject))
        {
            NetEntitySystem.Singleton.Connections.Add(slot.gameObject);
        }
    }

    public void Unregister(ConnectionSlot slot)
    {
        AllConnections.Remove(slot);
        NetEntitySystem.Singleton.Connections.Remove(slot.gameObject);
    }
}
