// Stand-in for the Fog of War asset's FOWRevealer: while active, reveals the ground within range.y of it (on the ground plane).
using UnityEngine;

public class FOWRevealer : MonoBehaviour
{
    public Vector2 range = new Vector2(2f, 30f);
    public FOWSystem.LOSChecks lineOfSightCheck = FOWSystem.LOSChecks.Disabled;
    public bool isActive = true;

    void OnEnable() { FOWSystem.revealers.Add(this); }

    void OnDisable() { FOWSystem.revealers.Remove(this); }

    internal bool Active { get { return isActive && this != null && isActiveAndEnabled; } }

    internal bool Reveals(Vector3 pos)
    {
        if (!Active) return false;
        Vector3 d = pos - transform.position;
        return d.x * d.x + d.z * d.z <= range.y * range.y;
    }
}
