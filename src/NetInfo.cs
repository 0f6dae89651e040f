using UnityEngine;

public delegate void NetIDUpdate(int netId);

/// <summary>
/// A net entity's id, the same on every side. The server gives it as it spawns the entity and
/// sends it as the instantiation's initial data; a client takes it from there when its copy
/// arrives. Scripts that wake before the id is known listen to NetIDUpdateEvent.
/// </summary>
public class NetInfo : uLink.MonoBehaviour
{
    private int _netId;

    public event NetIDUpdate NetIDUpdateEvent;

    public int NetId
    {
        get { return _netId; }
        set
        {
            _netId = value;
            if (NetIDUpdateEvent != null)
            {
                NetIDUpdateEvent(value);
            }
        }
    }

    void uLink_OnNetworkInstantiate(uLink.NetworkMessageInfo info)
    {
        // The server registers the entity itself as it spawns it.
        if (uLink.Network.isServer)
        {
            return;
        }
        uLink.BitStream data = networkView.initialData;
        if (data == null)
        {
            Debug.LogError("NetInfo: no net id came with " + name);
            return;
        }
        NetEntitySystem.Singleton.AddNetEntity(this, data.Read<int>());
    }

    void OnDestroy()
    {
        NetEntitySystem.Singleton.RemoveNetEntity(this);
    }
}
