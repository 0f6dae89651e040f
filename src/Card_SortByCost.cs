/*
 * Comparer that orders cards by CardCost, highest first: a lower cost compares as greater, so Sort
 * puts expensive cards at the front.
 */
using System.Collections;
using System.Collections.Generic;

public class Card_SortByCost : IComparer<CardBase>
{
    #region IComparer<CardBase> Members

    public int Compare(CardBase x, CardBase y)
    {
        if (x.CardCost < y.CardCost)
        {
            return 1;
        }
        else if (x.CardCost > y.CardCost)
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
