/*
 * Networked visibility flag byte, with helpers to read and set it.
 */
using UnityEngine;

public class HideVisibilityProperty : NetProperty
{
    public DataByte mIsVisible = new DataByte();

    public HideVisibilityProperty()
        : base()
    {
        AddField(mIsVisible);
    }

    public bool IsVisible()
    {
        // Only 1 counts as visible, so the default 0 before any SetVisible call reads as hidden.
        return mIsVisible.Data == 1;
    }

    internal void SetVisible(bool visibility)
    {
        if (visibility)
        {
            mIsVisible.Data = 1;
        }
        else
        {
            // Hidden is encoded as 2, not 0.
            mIsVisible.Data = 2;
        }
    }
}
