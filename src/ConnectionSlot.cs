using UnityEngine;

/// <summary>
/// One of the two connection entities of a player: the reliable one carries the commands
/// (Message), the unreliable one is paired with it.
/// </summary>
public class ConnectionSlot : MonoBehaviour
{
    public NetChannel TheChannelType { get; set; }

    public bool AcknowledgeByClient { get; set; }

    public ConnectionSlot PairedSlot { get; private set; }

    public NetworkComponent TheNetworkComponent
    {
        get { return GetComponent(typeof(NetworkComponent)) as NetworkComponent; }
    }

    public void PairWithUnReliable(ConnectionSlot unreliable)
    {
        PairedSlot = unreliable;
        unreliable.PairedSlot = this;
    }

    /// <summary>
    /// The player left: neither entity of the pair takes messages any more.
    /// </summary>
    public void OnDisconnected()
    {
        AcknowledgeByClient = false;
        ConnectionPairSystem.Singleton.Unregister(this);
        if (PairedSlot != null)
        {
            ConnectionPairSystem.Singleton.Unregister(PairedSlot);
        }
    }

    void OnDestroy()
    {
        ConnectionPairSystem.Singleton.Unregister(this);
    }
}
