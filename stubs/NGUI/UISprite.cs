// Stand-in for NGUI's UISprite (a widget showing a sprite of an atlas): holds the atlas, sprite name and fill; draws nothing.
using UnityEngine;

public class UISprite : UIWidget
{
    [SerializeField] UIAtlas m_Atlas;
    [SerializeField] string m_SpriteName = "";
    [SerializeField] float m_FillAmount = 1f;

    public UIAtlas atlas { get { return m_Atlas; } set { m_Atlas = value; } }
    public string spriteName { get { return m_SpriteName; } set { m_SpriteName = value; } }
    public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
}
