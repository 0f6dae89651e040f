/*
 * Shows a menu after a configurable delay, 0.5 seconds by default, then plays that menu's
 * UIPlayTween forward if it has one.
 */
using UnityEngine;
using System.Collections;

public class InterScreenDelay : MonoBehaviour {

    [SerializeField]
    private float delay = 0.5f;

    public void SetNextBaseClientMenu(BaseClientMenu menu)
    {
        StartCoroutine(DelayedShow(menu));
    }

    private IEnumerator DelayedShow(BaseClientMenu menu)
    {
        yield return new WaitForSeconds(delay);
        menu.Show();
        UIPlayTween uipt = menu.GetComponent<UIPlayTween>();
        if (uipt != null)
        {
            uipt.Play(true);
        }
    }

}
