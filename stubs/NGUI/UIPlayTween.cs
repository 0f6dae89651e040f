// Stand-in for NGUI's UIPlayTween: plays the tweens of its target (its own object unless set) of its tween group; an inactive
// target is activated first when ifDisabledOnPlay is EnableThenPlay.
using UnityEngine;

namespace AnimationOrTween
{
    // What a play does with a target that is not active: nothing more, or activate it first (enable, then play).
    public enum EnableCondition { DoNothing, EnableThenPlay }
}

public class UIPlayTween : MonoBehaviour
{
    public GameObject tweenTarget;
    public int tweenGroup;
    public bool includeChildren;
    // Restarts each tween from the beginning of its direction instead of going on from where it stands.
    public bool resetOnPlay;
    public AnimationOrTween.EnableCondition ifDisabledOnPlay;

    public void Play(bool forward)
    {
        GameObject go = tweenTarget != null ? tweenTarget : gameObject;
        if (!go.activeSelf && ifDisabledOnPlay == AnimationOrTween.EnableCondition.EnableThenPlay) go.SetActive(true);
        UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>(true) : go.GetComponents<UITweener>();
        foreach (UITweener tween in tweens)
        {
            if (tween.tweenGroup != tweenGroup) continue;
            tween.Play(forward);
            if (resetOnPlay) tween.ResetToBeginning();
        }
    }
}
