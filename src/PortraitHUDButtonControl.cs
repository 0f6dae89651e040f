/*
 * Shows or hides HUD buttons by playing their tweens rather than toggling objects. Each input
 * button's tweener plays forward to show and in reverse to hide. Every tweener on the initiate
 * sprite runs the opposite way, so that sprite tweens out as the inputs tween in.
 */
using UnityEngine;

public class PortraitHUDButtonControl : MonoBehaviour {

    public UISprite initiateButtons;

    public UISprite[] inputButtons;


    public void SetButtonVisibility(bool visible)
    {
        for (int i = 0; i < inputButtons.Length; i++)
        {
            if (inputButtons[i] != null)
            {
                // GetComponent returns one tweener per input button, so any further tweeners on
                // the same object are not played.
                UITweener uit = inputButtons[i].GetComponent<UITweener>();
                if (uit != null)
                {
                    if (visible)
                    {
                        uit.PlayForward();
                    }
                    else uit.PlayReverse();


                }
            }

        }

        // Unlike the input buttons, all tweeners on the initiate sprite are played.
        if (initiateButtons != null)
        {
            UITweener[] allTw = initiateButtons.GetComponents<UITweener>();

            for (int i = 0; i < allTw.Length; i++)
            {
                if (!visible)
                {
                    allTw[i].PlayForward();
                }
                else
                {
                    allTw[i].PlayReverse();
                }
            }
        }
    }
}
