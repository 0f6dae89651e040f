// Stand-in for NGUI's UISlider and UIScrollBar (bars holding a value from 0 to 1): setting the value runs onChange;
// the foreground sprite's fill shows the value; draws nothing.
using System.Collections.Generic;
using UnityEngine;

public class UISlider : MonoBehaviour
{
    [SerializeField] float m_Value = 1f;
    // More than one step snaps the value to that many evenly spaced values.
    public int numberOfSteps;
    public UIWidget foregroundWidget;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    public float value
    {
        get { return Snap(m_Value); }
        set
        {
            float before = this.value;
            m_Value = Mathf.Clamp01(value);
            if (this.value == before) return;
            ForceUpdate();
            EventDelegate.Execute(onChange);
        }
    }

    public void ForceUpdate()
    {
        UISprite sprite = foregroundWidget as UISprite;
        if (sprite != null) sprite.fillAmount = value;
    }

    float Snap(float v)
    {
        return numberOfSteps > 1 ? Mathf.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1) : v;
    }
}

public class UIScrollBar : UISlider
{
}
