// Stand-in for the Fog of War asset's FOWImageEffect (the camera effect that draws the fog): nothing is drawn here.
using UnityEngine;

public class FOWImageEffect : MonoBehaviour
{
    public bool flipUV = true;
}
