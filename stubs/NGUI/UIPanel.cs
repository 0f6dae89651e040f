// Stand-in for NGUI's UIPanel (the container that draws and clips widgets): holds alpha, depth and sorting order, and
// works out how far content must move to show inside its clip region; draws nothing.
using UnityEngine;

public class UIPanel : UIRect
{
    [SerializeField] float m_Alpha = 1f;
    [SerializeField] int m_Depth;
    [SerializeField] int m_SortingOrder;
    public bool widgetsAreStatic;
    // Clip region in the panel's space: centre (x, y) and size (z, w); a zero size clips nothing.
    public Vector4 baseClipRegion;
    // Moves the clip region against the panel's own moves (a scroll view scrolls by moving both).
    public Vector2 clipOffset;

    public override float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
    public int depth { get { return m_Depth; } set { m_Depth = value; } }
    public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }

    // The offset that brings the rectangle min..max (in the panel's space) inside the clip region.
    public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
    {
        if (baseClipRegion.z <= 0f || baseClipRegion.w <= 0f) return Vector3.zero;
        float cx = baseClipRegion.x + clipOffset.x, cy = baseClipRegion.y + clipOffset.y;
        float hw = baseClipRegion.z * 0.5f, hh = baseClipRegion.w * 0.5f;
        // Content too big for the region keeps its left and top edges in view.
        return new Vector3(Constrain(min.x, max.x, cx - hw, cx + hw, true), Constrain(min.y, max.y, cy - hh, cy + hh, false), 0f);
    }

    static float Constrain(float min, float max, float regionMin, float regionMax, bool keepMin)
    {
        if (max - min > regionMax - regionMin) return keepMin ? regionMin - min : regionMax - max;
        if (min < regionMin) return regionMin - min;
        if (max > regionMax) return regionMax - max;
        return 0f;
    }
}
