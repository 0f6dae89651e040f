// Stand-in for NGUI's UIButton: runs its onClick callbacks when its object gets the OnClick message (UICamera sends it).
using System.Collections.Generic;

public class UIButton : UIButtonColor
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        if (enabled) EventDelegate.Execute(onClick);
    }
}
