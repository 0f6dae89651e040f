/*
 * Picks the prompt button's sprite once, on Start, from the current region. In JP_HK the confirm
 * button shows the circle sprite and any other button the cross; in US the mapping is swapped. In
 * any other region the sprite set on the UISprite is left as it is.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class RegionSensitiveButtonVisual : MonoBehaviour
{
    [SerializeField]
    private bool confirmButton;

    UISprite button;

    /// <summary>
    /// Both sprite names are serialized, so each instance can override the defaults in the
    /// inspector.
    /// </summary>
    [SerializeField]
    private string circleButton = "uma_circle";
    [SerializeField]
    private string crossButton = "uma_cross";


    private void Start()
    {
        button = GetComponent<UISprite>();
        if (button != null)
        {
            if (GameUtil.CurrentRegion == GameRegion.JP_HK)
            {
                if (confirmButton == true)
                {
                    button.spriteName = circleButton;
                }
                else
                {
                    button.spriteName = crossButton;
                }

            }
            else if (GameUtil.CurrentRegion == GameRegion.US)
            {
                if (confirmButton == true)
                {
                    
                    button.spriteName = crossButton;
                }
                else
                {
                    button.spriteName = circleButton;
                }
            }
        }
    }
}
