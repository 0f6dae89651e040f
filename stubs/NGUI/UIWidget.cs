// Stand-in for NGUI's UIWidget (a rectangle of the UI, centred on its object): holds colour, alpha, depth and size; draws nothing.
using UnityEngine;

public class UIWidget : UIRect
{
    [SerializeField] Color m_Color = Color.white;
    [SerializeField] int m_Depth;
    [SerializeField] int m_Width = 100;
    [SerializeField] int m_Height = 100;

    public Color color { get { return m_Color; } set { m_Color = value; } }
    public override float alpha { get { return m_Color.a; } set { m_Color.a = Mathf.Clamp01(value); } }
    public int depth { get { return m_Depth; } set { m_Depth = value; } }
    public int width { get { return m_Width; } set { m_Width = Mathf.Max(value, 2); } }
    public int height { get { return m_Height; } set { m_Height = Mathf.Max(value, 2); } }

    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }

    // The widget's rectangle in its own space.
    public Bounds CalculateBounds()
    {
        return new Bounds(Vector3.zero, new Vector3(m_Width, m_Height, 0f));
    }
}
