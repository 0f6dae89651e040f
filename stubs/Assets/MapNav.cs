// Stand-in for the tile-map asset's MapNav: holds the map's tile objects.
using UnityEngine;

public class MapNav : MonoBehaviour
{
    public GameObject[] nodesCache = new GameObject[0];
}
