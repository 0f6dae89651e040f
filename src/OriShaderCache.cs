/*
 * Holds the shaders a renderer's materials had before BushShaderCentre replaced them, one per
 * material slot.
 */
using UnityEngine;

public class OriShaderCache : MonoBehaviour
{
    public Shader[] originalShaders;
}
