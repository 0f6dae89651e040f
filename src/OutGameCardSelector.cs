/*
 * Moves a selector highlight onto a card: SetTargetParent reparents it to the target's parent,
 * copies the target's scale, shows it and starts a timed slide. Update then eases its local
 * position from where it was after reparenting to the new parent's origin over duration seconds,
 * shaped by interpolationCurve. Disable either hides it fully or only switches the image to the
 * inactive color.
 */
using UnityEngine;

public class OutGameCardSelector : MonoBehaviour
{
    [SerializeField]
    private Color activeColor;
    [SerializeField]
    private Color inactiveColor;
    [SerializeField]
    private UISprite selectorImage;
    [SerializeField]
    private AnimationCurve interpolationCurve;

    private float timeCounter;
    [SerializeField]
    private float duration = 1f;
    private Vector3 startPos;

    void Update()
    {
        if (timeCounter > 0)
        {
            timeCounter -= Time.deltaTime;
            // Clamping makes the last frame evaluate the curve at exactly 1.
            if (timeCounter < 0)
            {
                timeCounter = 0;
            }

            // Progress runs from 0 to 1 as timeCounter falls. With duration 1 and 0.25 left it
            // uses curve(0.75), and a curve value of 1 lands exactly on Vector3.zero.
            transform.localPosition = startPos + (interpolationCurve.Evaluate(1f - (timeCounter / duration)) * (Vector3.zero - startPos));
        }
    }

    public void SetTargetParent(OutGameCardSlot target)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) widget.alpha = 1;

        TweenAlpha tween = GetComponent<TweenAlpha>();
        if (tween != null) tween.gameObject.SetActive(true);

        // Setting parent keeps the world position, so startPos records the old spot in the new
        // parent's local space.
        transform.parent = target.transform.parent;
        transform.localScale = target.transform.localScale;
        this.startPos = transform.localPosition;
        this.timeCounter = duration;
        selectorImage.color = activeColor;
    }

    /// <summary>
    /// Same steps as the slot overload, for any GameObject target.
    /// </summary>
    public void SetTargetParent(GameObject target)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) widget.alpha = 1;

        TweenAlpha tween = GetComponent<TweenAlpha>();
        if (tween != null) tween.gameObject.SetActive(true);

        transform.parent = target.transform.parent;
        transform.localScale = target.transform.localScale;
        this.startPos = transform.localPosition;
        this.timeCounter = duration;
        selectorImage.color = activeColor;
    }

    /// <summary>
    /// Passing false only recolors the image; a slide already in progress continues.
    /// </summary>
    public void Disable(bool totalDisable = true)
    {
        if (totalDisable)
        {
            TweenAlpha tween = GetComponent<TweenAlpha>();
            if (tween != null) tween.gameObject.SetActive(false);

            UIWidget widget = GetComponent<UIWidget>();
            if (widget != null) widget.alpha = 0;
        }

        else
        {
            selectorImage.color = inactiveColor;
        }
        
    }
}
