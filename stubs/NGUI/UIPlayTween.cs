// Stand-in for NGUI's UIPlayTween: plays the tweens of its target (its own object unless set) of its tween group.
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
    public GameObject tweenTarget;
    public int tweenGroup;
    public bool includeChildren;
    // Restarts each tween from the beginning of its direction instead of going on from where it stands.
    public bool resetOnPlay;

    public void Play(bool forward)
    {
        GameObject go = tweenTarget != null ? tweenTarget : gameObject;
        UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>(true) : go.GetComponents<UITweener>();
        foreach (UITweener tween in tweens)
        {
            if (tween.tweenGroup != tweenGroup) continue;
            tween.Play(forward);
            if (resetOnPlay) tween.ResetToBeginning();
        }
    }
}
