// Stand-in for the tile-map asset's TileNode: one tile of a MapNav map, shown or hidden with its renderers.
using UnityEngine;

public class TileNode : MonoBehaviour
{
    public enum TileType { Normal }

    public int idx;

    public void Show(bool show)
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>(true)) r.enabled = show;
    }
}
