using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The script of the NetPrefabRegister prefab: which prefabs each kind of net entity and each of
/// a player's two connection entities spawn with.
/// </summary>
public class SpawnDataManager : MonoBehaviour
{
    public static SpawnDataManager Singleton;

    public SpawnInfo ConnectionEntity;
    public SpawnInfo UnreliableConnectionEntity;
    public List<SpawnInfo> NetEntities = new List<SpawnInfo>();

    void Awake()
    {
        Singleton = this;
    }

    public SpawnInfo GetSpawnInfo(NetObjectEnum kind)
    {
        for (int i = 0; i < NetEntities.Count; i++)
        {
            if (NetEntities[i].Kind == kind)
            {
                return NetEntities[i];
            }
        }
        return null;
    }
}
