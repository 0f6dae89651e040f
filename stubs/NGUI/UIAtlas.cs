// Stand-in for NGUI's UIAtlas (a sprite sheet asset that sprites name): only its identity is used.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
