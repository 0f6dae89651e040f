/*
 * Keeps one renderer's material and its normal shader so a unit part can switch to the stealth
 * shader and back. Start takes the renderer's material, forces the Dota shader first when the
 * global flag is set, and records the shader it ends up with. ApplyStealth and RevertStealth swap
 * between that shader and the stealth shader, using instealth so each swap happens once.
 */
using UnityEngine;

public class SinglePartUnitShaderProperties : MonoBehaviour
{
    public bool doubleSide;
    public Renderer meshRenderer;
    public Material rendererMaterial;
    public Shader shader;
    public bool instealth;

	void Start()
	{
		meshRenderer = gameObject.GetComponent<Renderer>();
        if (meshRenderer == null)
        {
            // Without a renderer the component disables itself, and shader stays unset.
            enabled = false;
			return;
        }
        
        rendererMaterial = meshRenderer.material;

        if (UnitShaderCentre.forcedToUseDotaShader)
        {
            UnitShaderCentre.ForceDota2Shader(rendererMaterial);
        }

		// Recorded after the optional forced swap, so RevertStealth restores the forced shader
		// rather than the first one.
		shader = rendererMaterial.shader;
	}

    public void ApplyStealth()
    {
        // Inactive parts and parts without a renderer are skipped and keep their normal shader.
        if (!gameObject.activeSelf || meshRenderer == null)
        {
            return;
        }

        if (!instealth)
        {
            meshRenderer.material.shader = Shader.Find(UnitShaderCentre.stealthShaderPath);
            instealth = true;
        }
    }
    public void RevertStealth()
    {
        if (instealth)
        {
            meshRenderer.material.shader = shader;
            instealth = false;
        }
    }
    public void SetAlphaMultiply(float alphaValue)
    {
        // Needs Start to have found a renderer; the value goes to the renderer's material
        // instance.
        meshRenderer.material.SetFloat("_AlphaMultiply", alphaValue);
    }
}
