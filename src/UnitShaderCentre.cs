/*
 * Holds shader names and static helpers that change shaders on units. Each formation-wide helper
 * walks the living members from the client spawner and calls the matching method on every
 * SinglePartUnitShaderProperties in that member's hierarchy, so stealth, revert and alpha changes
 * reach all parts of each living unit. ForceDota2Shader works on one material and is called from
 * SinglePartUnitShaderProperties.Start when forcedToUseDotaShader is set.
 */
using UnityEngine;

public class UnitShaderCentre
{
    /// <summary>
    /// Read in SinglePartUnitShaderProperties.Start, so changing it affects only parts that start
    /// afterwards.
    /// </summary>
    public static bool forcedToUseDotaShader = false;
    public static bool UseToon = true;
    public static string singleSideUnitShaderPath = "Custom/UnitBaseCullBack";
    public static string doubleSideUnitShaderPath = "Custom/UnitBaseDoubleSide";
    static string dota2DefaultShaderPath = "Blackfire Studio/Dota 2/Custom Hero/Custom Hero Simple Transparent";
    public static string stealthShaderPath = "Custom/UnitStealth";

    /// <summary>
    /// Gives the two-sided shader path when the part is flagged doubleSide, otherwise the cull-back
    /// path.
    /// </summary>
    public static string GetShaderPath( SinglePartUnitShaderProperties unitShaderProperties)
    {
        if (unitShaderProperties.doubleSide)
        {
            return doubleSideUnitShaderPath;
        }
        return singleSideUnitShaderPath;
    }
    public static void ApplyStealth(Formation formation)
    {
        // Only members alive at the time of the call are changed.
        foreach (Member m in formation.TheClientMemSpawner.MembersAlive)
        {
            SinglePartUnitShaderProperties[] shaderProperties = m.gameObject.GetComponentsInChildren<SinglePartUnitShaderProperties>();
            // GetComponentsInChildren returns an empty array when nothing is found, so the length
            // test is what skips members with no parts.
            if ( shaderProperties!= null && shaderProperties.Length > 0)
            {
                foreach (SinglePartUnitShaderProperties property in shaderProperties)
                {
                    property.ApplyStealth();
                }
            }
        }
    }

    public static void RevertStealth(Formation formation)
    {
        foreach (Member m in formation.TheClientMemSpawner.MembersAlive)
        {
            SinglePartUnitShaderProperties[] shaderProperties = m.gameObject.GetComponentsInChildren<SinglePartUnitShaderProperties>();
            if (shaderProperties != null && shaderProperties.Length > 0)
            {
                foreach (SinglePartUnitShaderProperties property in shaderProperties)
                {
                    property.RevertStealth();
                }
            }
        }
    }

    public static void SetAlphaMultiply(Formation formation, float alphaValue)
    {
        foreach (Member m in formation.TheClientMemSpawner.MembersAlive)
        {
            SinglePartUnitShaderProperties[] shaderProperties = m.gameObject.GetComponentsInChildren<SinglePartUnitShaderProperties>();
            if (shaderProperties != null && shaderProperties.Length > 0)
            {
                foreach (SinglePartUnitShaderProperties property in shaderProperties)
                {
                    property.SetAlphaMultiply(alphaValue);
                }
            }
        }
    }

    public static void ForceDota2Shader( Material unitMaterial)
    {
        Shader shader = Shader.Find(dota2DefaultShaderPath);
        // If the shader is not found, the material is left as it is, including its float settings.
        if (shader != null)
        {
            unitMaterial.shader = shader;
            // The two blend values are set only together with the forced shader.
            unitMaterial.SetFloat("_selfillumblendtofull", 1.0f);
            unitMaterial.SetFloat("_specularblendtofull", 0.2f);
        }
    }
}
