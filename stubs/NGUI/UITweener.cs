// Stand-in for NGUI's UITweener (the base of the Tween* scripts): while enabled, runs its factor from 0 to 1 (or back)
// over its duration on the frame loop, applies the value, and when a one-shot run ends, disables itself and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public Style style = Style.Once;
    public float duration = 1f;
    public float delay;
    public int tweenGroup;
    public bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float m_Factor, m_Direction = 1f, m_Wait;
    bool m_Started;

    protected abstract void Apply(float factor);

    void Update()
    {
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!m_Started) { m_Started = true; m_Wait = delay; }
        if (m_Wait > 0f) { m_Wait -= dt; return; }
        m_Factor += (duration > 0f ? dt / duration : 1f) * m_Direction;
        if (style == Style.Loop) m_Factor -= Mathf.Floor(m_Factor);
        else if (style == Style.PingPong && (m_Factor > 1f || m_Factor < 0f))
        {
            m_Factor = m_Factor > 1f ? 2f - m_Factor : -m_Factor;
            m_Direction = -m_Direction;
        }
        else if (style == Style.Once && (m_Direction > 0f ? m_Factor >= 1f : m_Factor <= 0f))
        {
            m_Factor = Mathf.Clamp01(m_Factor);
            Apply(m_Factor);
            enabled = false;
            m_Started = false;
            EventDelegate.Execute(onFinished);
            return;
        }
        Apply(m_Factor);
    }

    public void Play(bool forward)
    {
        m_Direction = forward ? 1f : -1f;
        enabled = true;
    }

    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    // Back to the start of the current direction: 0 going forward, 1 going back.
    public void ResetToBeginning()
    {
        m_Started = false;
        m_Factor = m_Direction < 0f ? 1f : 0f;
        Apply(m_Factor);
    }

    public void AddOnFinished(EventDelegate.Callback del) { onFinished.Add(new EventDelegate(del)); }
}
