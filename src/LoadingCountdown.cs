/*
 * Animates a UILabel as a cycling row of dots. One dot is added every 0.8 seconds until there are
 * four, and then the row clears.
 */
using UnityEngine;
using System.Collections;

public class LoadingCountdown : MonoBehaviour {

    private int count;
    private UILabel label;

    private float time = interval;
    private static float interval = 0.8f;

    void Start()
    {
        label = GetComponent<UILabel>();
        StartCoroutine(Loading());
    }

    private IEnumerator Loading()
    {
        string dots = string.Empty;
        while (true)
        {
            if (time > 0)
            {
                time -= Time.deltaTime;
                if (time <= 0)
                {
                    count++;
                    // Count runs 1, 2, 3, 4 and becomes 0 on the fifth tick, which empties the
                    // label. A full cycle is five ticks, or 4 seconds at 0.8 s each.
                    if (count > 4)
                    {
                        count = 0;
                    }
                    dots = string.Empty;
                    for (int i = 0; i < count;i++ )
                    {
                        dots += ".";
                    }
                    label.text = dots;
                    time = interval;
                }
            }
            yield return null;
        }
    }
}
