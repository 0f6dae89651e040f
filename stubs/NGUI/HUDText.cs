// Stand-in for the HUDText asset (numbers and words floating over a unit): each Add shows a child label of the text in
// its colour for its stay, fading out over one more second; draws nothing.
using System.Collections.Generic;
using UnityEngine;

public class HUDText : MonoBehaviour
{
    const float FadeTime = 1f;

    public int fontSize = 20;

    readonly List<KeyValuePair<UILabel, float>> m_Entries = new List<KeyValuePair<UILabel, float>>();

    // `critical` marks the caller's critical hits; with nothing drawn, they look the same.
    public void Add(object obj, Color c, float stayDuration, bool critical)
    {
        GameObject go = new GameObject("HUDText entry");
        go.transform.SetParent(transform, false);
        UILabel label = go.AddComponent<UILabel>();
        label.text = obj == null ? "" : obj.ToString();
        label.color = c;
        label.fontSize = fontSize;
        m_Entries.Add(new KeyValuePair<UILabel, float>(label, Time.time + stayDuration + FadeTime));
    }

    void Update()
    {
        for (int i = m_Entries.Count - 1; i >= 0; i--)
        {
            UILabel label = m_Entries[i].Key;
            float left = m_Entries[i].Value - Time.time;
            if (label == null || left <= 0f)
            {
                if (label != null) Destroy(label.gameObject);
                m_Entries.RemoveAt(i);
            }
            else label.alpha = Mathf.Clamp01(left / FadeTime);
        }
    }
}
