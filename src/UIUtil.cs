/*
 * Static helpers that show or hide NGUI widgets by setting alpha to 1 or 0, leaving them active
 * and laid out, and that pick the team or enemy portrait sprite from a flag.
 */
using UnityEngine;
public class UIUtil
{
    public static void AlphaShowSprite(UISprite sprite, bool show)
    {
        if (show)
        {
            sprite.alpha = 1f;
        }
        else
        {
            sprite.alpha = 0f;
        }
    }

    internal static void AlphaShowLabel(UILabel label, bool show)
    {
        if (show)
        {
            label.alpha = 1f;
        }
        else
        {
            label.alpha = 0f;
        }
    }

    internal static void AssignPortraitIcon(bool myTeam, UISprite gtext)
    {
        if (myTeam)
        {
            gtext.spriteName = "uma_Display_TeamPlayer";
        }
        else
        {
            gtext.spriteName = "uma_Display_EnemyPlayer";
        }
    }
}
