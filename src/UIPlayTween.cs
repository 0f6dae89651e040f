/*
 * Offers PlayForward and PlayReverse for UIPlayTween, mapping them to Play(true) and Play(false).
 * It does this both as methods on an add-on component, which looks up the sibling UIPlayTween on
 * each call, and as extension methods.
 */
using UnityEngine;

[RequireComponent(typeof(UIPlayTween))]
public class UIPlayTweenAddOn : MonoBehaviour
{
    public void PlayForward()
    {
        UIPlayTween uit = GetComponent<UIPlayTween>();
        if (uit != null)
        {
            uit.Play(true);
        }
       
    }

    public void PlayReverse()
    {
        UIPlayTween uit = GetComponent<UIPlayTween>();
        if (uit != null)
        {
            uit.Play(false);
        }
    }

}

public static class UIPlayTweenExtension
{
    public static void PlayForward(this UIPlayTween uipt)
    {
        uipt.Play(true);
    }

    public static void PlayReverse(this UIPlayTween uipt)
    {
        uipt.Play(false);
    }
}
