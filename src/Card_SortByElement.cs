/*
 * Comparer that orders cards by TheCardElement in descending enum order, returning 1 when x's
 * element is lower, so Sort lists higher elements first.
 */
using System.Collections.Generic;
using System.Collections;

public class Card_SortByElement : IComparer<CardBase>
{
    #region IComparer<CardBase> Members

    public int Compare(CardBase x, CardBase y)
    {
        if (x.TheCardElement < y.TheCardElement)
        {
            return 1;
        }
        else if (x.TheCardElement > y.TheCardElement)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }

    #endregion
}
