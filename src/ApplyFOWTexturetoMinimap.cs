/*
 * Feeds the fog-of-war system's two fog textures and its explored and unexplored colors into the
 * minimap texture's material every frame. The system is found at start on a scene object named
 * "Fog of War".
 */
using UnityEngine;

public class ApplyFOWTexturetoMinimap : MonoBehaviour
{
    private FOWSystem fowSystem;
    private UITexture uiTexture;

    // Just for reference. Currently not used
    public Texture2D RenderedTexture;

    public int testMode = 0;


    // Use this for initialization
    void Start()
    {
        GameObject fogObject = GameObject.Find("Fog of War");
        fowSystem = fogObject != null ? fogObject.GetComponent<FOWSystem>() : null;
        uiTexture = GetComponent<UITexture>();

        // Turning the component off stops Update, which would otherwise dereference a missing
        // system or texture.
        if (fowSystem == null || uiTexture == null)
        {
            enabled = false;
            return;
        }
    }

    void Update()
    {
        uiTexture.material.SetTexture("_FogTex0", fowSystem.texture0);
        uiTexture.material.SetTexture("_FogTex1", fowSystem.texture1);

        uiTexture.material.SetColor("_Unexplored", fowSystem.unexploredColor);
        uiTexture.material.SetColor("_Explored", fowSystem.exploredColor);
    }
}
