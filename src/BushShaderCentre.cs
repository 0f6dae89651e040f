/*
 * Swaps every material on a bush's mesh renderers to a see-through shader and later puts the
 * earlier shaders back. ShowBushHide records a renderer's shaders in an OriShaderCache component
 * on that renderer's object before replacing them, and RevertBushHide reads that cache back slot
 * by slot. A cache is only made when none exists, so a second hide keeps the first recorded
 * shaders rather than the hidden one. Revert always searches child objects, while hide searches
 * them only when searchChilds is true.
 */
using UnityEngine;

public class BushShaderCentre
{
    static string hiddenBushShaderPath = "Custom/BushTransparent";
    public static void ShowBushHide( GameObject bush, bool searchChilds)
    {
        MeshRenderer[] renderers;
        if (!searchChilds)
        {
            renderers = bush.GetComponents<MeshRenderer>();
        }
        else
        {
            renderers = bush.GetComponentsInChildren<MeshRenderer>();
        }
        foreach (MeshRenderer renderer in renderers)
        {
            OriShaderCache cache = renderer.gameObject.GetComponent<OriShaderCache>();
            // The cache is written only on the first hide of a renderer; later hides find it and
            // skip, so it keeps the non-hidden shaders.
            if (cache == null)
            {
                AttachAndCreateShaderCache(renderer);
            } 
            
            for (int i = 0; i < renderer.materials.Length; i++)
            {
                renderer.materials[i].shader = Shader.Find(hiddenBushShaderPath);
            }
        }
    }


    private static void AttachAndCreateShaderCache(MeshRenderer renderer)
    {
        OriShaderCache cache = renderer.gameObject.AddComponent<OriShaderCache>();
        // One slot per material, in the same order as renderer.materials, so revert can match
        // shaders by index.
        cache.originalShaders = new Shader[renderer.materials.Length];
        for (int i = 0; i < renderer.materials.Length; i++)
        {
            cache.originalShaders[i] = renderer.materials[i].shader;
        }
    }

    public static void RevertBushHide( GameObject bush)
    {
        MeshRenderer[] renderers = bush.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer renderer in renderers)
        {
            OriShaderCache cache = renderer.gameObject.GetComponent<OriShaderCache>();
            if (cache != null)
            {
                for (int i = 0; i < renderer.materials.Length; i++)
                {
                    // Indexes the cache by material slot, so the renderer must have no more
                    // materials than when the cache was made.
                    renderer.materials[i].shader = cache.originalShaders[i];
                }
            }
        }
    }
}
