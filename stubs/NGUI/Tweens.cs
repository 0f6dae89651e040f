// Stand-in for NGUI's TweenAlpha, TweenColor, TweenPosition and TweenTransform: what each tween applies as it runs
// (alpha and colour of the widget or panel on its object, local position, a move between two transforms).
using UnityEngine;

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;
    float m_Value = 1f;

    // The alpha of the widget or panel on this object.
    public float value
    {
        get { UIRect rect = GetComponent<UIRect>(); return rect != null ? rect.alpha : m_Value; }
        set { UIRect rect = GetComponent<UIRect>(); if (rect != null) rect.alpha = value; else m_Value = value; }
    }

    protected override void Apply(float factor) { value = Mathf.Lerp(from, to, factor); }
}

public class TweenColor : UITweener
{
    public Color from = Color.white, to = Color.white;
    Color m_Value = Color.white;

    // The colour of the widget on this object.
    public Color value
    {
        get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.color : m_Value; }
        set { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.color = value; else m_Value = value; }
    }

    protected override void Apply(float factor) { value = Color.Lerp(from, to, factor); }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;

    public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

    protected override void Apply(float factor) { value = Vector3.Lerp(from, to, factor); }
}

public class TweenTransform : UITweener
{
    // With no `from`, the move starts where the object stood when it was first applied.
    public Transform from, to;
    Vector3 m_Position, m_Scale;
    Quaternion m_Rotation;
    bool m_Captured;

    protected override void Apply(float factor)
    {
        if (to == null) return;
        if (from == null && !m_Captured)
        {
            m_Captured = true;
            m_Position = transform.position; m_Rotation = transform.rotation; m_Scale = transform.localScale;
        }
        transform.position = Vector3.Lerp(from != null ? from.position : m_Position, to.position, factor);
        transform.rotation = Quaternion.Slerp(from != null ? from.rotation : m_Rotation, to.rotation, factor);
        transform.localScale = Vector3.Lerp(from != null ? from.localScale : m_Scale, to.localScale, factor);
    }
}
