using UnityEngine;

/// <summary>
/// The prefabs of one kind of net entity: the proxy for other clients, the owner's, and the
/// creator's (the server's).
/// </summary>
[System.Serializable]
public class SpawnInfo
{
    public NetObjectEnum Kind;
    public GameObject ProxyPrefab;
    public GameObject OwnerPrefab;
    public GameObject CreatorPrefab;
}
