// Stand-in for NGUI's UITexture (a widget showing a texture): holds its texture and material; draws nothing.
using UnityEngine;

public class UITexture : UIWidget
{
    [SerializeField] Texture m_Texture;
    [SerializeField] Material m_Material;

    public Texture mainTexture { get { return m_Texture; } set { m_Texture = value; } }

    // A texture with no material of its own gets one, as the UI's default shader would draw it.
    public Material material
    {
        get
        {
            if (m_Material == null) m_Material = new Material(Shader.Find("Unlit/Transparent Colored"));
            return m_Material;
        }
        set { m_Material = value; }
    }
}
