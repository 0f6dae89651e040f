// Stand-in for the Locomotion System's DrawArea: maps points of a canvas (canvasMin to canvasMax) into the box min to max.
using UnityEngine;

public class DrawArea
{
    public Vector3 min, max;
    public Vector3 canvasMin = Vector3.zero, canvasMax = Vector3.one;

    public DrawArea(Vector3 min, Vector3 max)
    {
        this.min = min;
        this.max = max;
    }

    public virtual Vector3 Point(Vector3 p)
    {
        return Vector3.Scale(new Vector3((p.x - canvasMin.x) / (canvasMax.x - canvasMin.x), (p.y - canvasMin.y) / (canvasMax.y - canvasMin.y), p.z), max - min) + min;
    }
}
