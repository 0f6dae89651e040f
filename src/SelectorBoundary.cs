/*
 * Marks an axis-aligned box within which a selector object is kept; the box is centred on this
 * transform and sized by its world scale. SnapSelector clamps each axis of the selector's position
 * to the bounds from GetMin and GetMax. The object switches itself off on the server, and the
 * static Singleton points to the last instance to wake.
 */
using UnityEngine;

public class SelectorBoundary : MonoBehaviour {
    public static SelectorBoundary Singleton;

    public void Awake()
    {
        SelectorBoundary.Singleton = this;
        if (GameUtil.IsServer())
        {
            this.gameObject.SetActive(false);
        }
    }

    public Vector3 GetMin()
    {
        // Treats lossyScale as the box's full size, so half of it is the extent from the centre;
        // rotation is not considered.
        Vector3 v = this.transform.lossyScale;
       
        v /= 2;

        return this.transform.position - v;
    }

    public Vector3 GetMax()
    {
        Vector3 v = this.transform.lossyScale;

        v /= 2;

        return this.transform.position + v;
    }

    public void SnapSelector(GameObject selector)
    {
        Vector3 min = GetMin();

        Vector3 max = GetMax();

        Vector3 pos = selector.transform.position;

        // Example: box centre x 0 with scale 10 gives bounds -5 to 5, so a selector at x 7 moves
        // to 5.
        pos.x = CapRange(pos.x, min.x, max.x);
        pos.y = CapRange(pos.y, min.y, max.y);
        pos.z = CapRange(pos.z, min.z, max.z);

        selector.transform.position = pos;
    }

    float CapRange(float value, float min, float max)
    {
     
        bool isLess = false;
        bool isMore = false;

        isLess = value < min;

        isMore = value > max;

        if (isLess || isMore)
        {
            if (isLess)
            {
                value = min;
            }
            if (isMore)
            {
                value = max;
            }
        }
        return value;
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawWireCube(this.transform.position, this.transform.lossyScale);
    }
}
