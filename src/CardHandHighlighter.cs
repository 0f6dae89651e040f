/*
 * Drives the card-hand widgets. The targeting and confirmation states swap the use button for the
 * confirm button, play the optional highlight tween and set the label. A separate fill sprite
 * shows held-button progress.
 */
using UnityEngine;

public class CardHandHighlighter : MonoBehaviour {
    [SerializeField] UIPlayTween highlighterSprite;
    [SerializeField] UIPlayTween cannotUseCard;
    [SerializeField] UILabel textInfo;
    [SerializeField] GameObject useButton;
    [SerializeField] GameObject confirmButton;
    [SerializeField] UISprite buttonHeldCD;

    /// <summary>
    /// Both state methods need the buttons and label assigned, as only the tweens are null-checked.
    /// Turning a state off leaves the label text unchanged.
    /// </summary>
    public void Targeting(bool targetting) {
        if(highlighterSprite != null) {
            highlighterSprite.Play(targetting);
        }
        if(targetting) {
            useButton.SetActive(false);
            confirmButton.SetActive(true);
            textInfo.text = "Targeting";
        }
        else {
            useButton.SetActive(true);
            confirmButton.SetActive(false);
        }
    }

    public void AlertCannotUseCard() {
        if(cannotUseCard != null) {
            cannotUseCard.Play(true);
        }
    }

    public void UseConfirmation(bool show) {
        if(highlighterSprite != null) {
            highlighterSprite.Play(show);
        }
        if(show) {
            useButton.SetActive(false);
            confirmButton.SetActive(true);
            textInfo.text = "Confirm";
        }
        else {
            useButton.SetActive(true);
            confirmButton.SetActive(false);
        }
    }

    public void UpdateButtonHeldCountdown(bool show, float time) {
        // The fill shows only for time strictly between 0.1 and 1: 0.5 gives a half fill, while
        // 0.05 or 1.0 hides it.
        if(show && time > .1f && time < 1f) {
            buttonHeldCD.gameObject.SetActive(true);
            buttonHeldCD.fillAmount = time;
        }
        else {
            buttonHeldCD.gameObject.SetActive(false);
        }
    }
}
