// Stand-in for NGUI's UILabel (a text widget): holds its text, font size, effect and gradient; draws nothing.
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline, Outline8 }

    [SerializeField] string m_Text = "";
    [SerializeField] int m_FontSize = 16;
    [SerializeField] Effect m_EffectStyle;
    [SerializeField] Color m_EffectColor = Color.black;
    [SerializeField] Color m_GradientTop = Color.white;
    [SerializeField] Color m_GradientBottom = new Color(0.7f, 0.7f, 0.7f);

    /// <summary>
    /// Setting the text here only stores it, while NGUI's label also marks itself changed and lays
    /// its text out again.
    /// </summary>
    public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    public int fontSize { get { return m_FontSize; } set { m_FontSize = Mathf.Max(value, 0); } }
    public Effect effectStyle { get { return m_EffectStyle; } set { m_EffectStyle = value; } }
    public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }
    public Color gradientTop { get { return m_GradientTop; } set { m_GradientTop = value; } }
    public Color gradientBottom { get { return m_GradientBottom; } set { m_GradientBottom = value; } }
}
