// Stand-in for NGUI's UIRect (the base of widgets and panels): what a tween of alpha needs from either.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}
