/*
 * Comparer that sorts cards by CardName in ascending order, using the culture-sensitive
 * string.Compare.
 */
using System.Collections.Generic;
using System.Collections;

public class Card_SortByName : IComparer<CardBase>
{
    #region IComparer<CardBase> Members

    public int Compare(CardBase x, CardBase y)
    {
        return string.Compare(x.CardName, y.CardName);
    }

    #endregion
}
