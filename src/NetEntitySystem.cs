using UnityEngine;
using System.Collections.Generic;

public delegate void NetSystemEvent();

/// <summary>
/// Knows every net entity by its net id, on every side. The server spawns entities by kind with
/// the prefabs of the NetPrefabRegister (SpawnDataManager) through uLink's Instantiate and gives
/// each a net id: the team bases take their reserved ids below RESERVERID, every other entity the
/// next free id from RESERVERID up. The id goes with the instantiation, so each client registers
/// its copy under the same id. Connections holds the connection entities of this side.
/// </summary>
public class NetEntitySystem
{
    public static readonly NetEntitySystem Singleton = new NetEntitySystem();

    /// <summary>
    /// Ids below this are reserved for the team bases.
    /// </summary>
    public const int RESERVERID = (int)ReservedNetID.TeamBase2 + 1;

    public List<NetObjectInfo> NetList = new List<NetObjectInfo>();
    public List<GameObject> Connections = new List<GameObject>();

    public event NetSystemEvent ConnectWithServer;
    public event NetSystemEvent DisconnectFromServer;

    private Dictionary<int, NetObjectInfo> _byId = new Dictionary<int, NetObjectInfo>();
    private int _nextNetId = RESERVERID;

    public NetObjectInfo SpawnNetObjectServer(NetObjectEnum kind, Vector3 pos)
    {
        return SpawnNetObjectServer(kind, pos, ReservedNetID.NONE);
    }

    public NetObjectInfo SpawnNetObjectServer(NetObjectEnum kind, Vector3 pos, ReservedNetID reserved)
    {
        SpawnInfo si = SpawnDataManager.Singleton == null ? null : SpawnDataManager.Singleton.GetSpawnInfo(kind);
        if (si == null)
        {
            Debug.LogError("NetEntitySystem: no prefab registered for " + kind);
            return null;
        }
        int netId = (int)reserved;
        if (netId <= 0 || netId >= RESERVERID)
        {
            while (_byId.ContainsKey(_nextNetId))
            {
                _nextNetId++;
            }
            netId = _nextNetId++;
        }
        GameObject go = uLink.Network.Instantiate(uLink.NetworkPlayer.server, si.ProxyPrefab, si.OwnerPrefab, si.CreatorPrefab,
            pos, Quaternion.identity, uLink.NetworkGroup.unassigned, netId) as GameObject;
        if (go == null)
        {
            return null;
        }
        NetInfo info = go.GetComponent(typeof(NetInfo)) as NetInfo;
        if (info == null)
        {
            Debug.LogError("NetEntitySystem: the prefab of " + kind + " has no NetInfo");
            return null;
        }
        Debug.Log("Spawned " + kind + " with net id " + netId);
        return AddNetEntity(info, netId);
    }

    public NetObjectInfo AddNetEntity(NetInfo info, int netId)
    {
        NetObjectInfo noi = new NetObjectInfo(info);
        NetObjectInfo old;
        if (_byId.TryGetValue(netId, out old))
        {
            NetList.Remove(old);
        }
        _byId[netId] = noi;
        NetList.Add(noi);
        info.NetId = netId;
        return noi;
    }

    public void RemoveNetEntity(NetInfo info)
    {
        NetObjectInfo noi;
        if (_byId.TryGetValue(info.NetId, out noi) && noi.TheInfo == info)
        {
            _byId.Remove(info.NetId);
            NetList.Remove(noi);
        }
    }

    public NetObjectInfo GetNetEntityInfo(int netId)
    {
        NetObjectInfo noi;
        _byId.TryGetValue(netId, out noi);
        return noi;
    }

    public GameObject GetNetEntityGameObject(int netId)
    {
        NetObjectInfo noi = GetNetEntityInfo(netId);
        return noi == null ? null : noi.TheObject;
    }

    public IPropertyConfigurator GetConfigurator(GameObject go)
    {
        if (go == null)
        {
            return null;
        }
        return go.GetComponent(typeof(IPropertyConfigurator)) as IPropertyConfigurator;
    }

    /// <summary>
    /// Finds a connection entity by the uLink id of its view.
    /// </summary>
    public GameObject GetConnectionObject(int uLinkNetId)
    {
        for (int i = 0; i < Connections.Count; i++)
        {
            if (Connections[i] != null && NetUtil.GetULinkNetId(Connections[i]) == uLinkNetId)
            {
                return Connections[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Server: removes a connection entity on every side.
    /// </summary>
    public void RemoveNetConnectionEntity(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        Connections.Remove(go);
        uLink.Network.Destroy(go);
    }

    /// <summary>
    /// A dead entity can no longer be found by its id.
    /// </summary>
    public void OnEntityDead(int netId)
    {
        NetObjectInfo noi;
        if (_byId.TryGetValue(netId, out noi))
        {
            _byId.Remove(netId);
            NetList.Remove(noi);
        }
    }

    public void OnConnectWithServer()
    {
        if (ConnectWithServer != null)
        {
            ConnectWithServer();
        }
    }

    public void OnDisconnectWithServer()
    {
        Clear();
        if (DisconnectFromServer != null)
        {
            DisconnectFromServer();
        }
    }

    public void OnConnectionFail()
    {
        Clear();
    }

    private void Clear()
    {
        NetList.Clear();
        _byId.Clear();
        Connections.Clear();
        ConnectionPairSystem.Singleton.AllConnections.Clear();
    }
}
