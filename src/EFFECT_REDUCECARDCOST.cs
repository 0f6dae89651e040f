/*
 * Card-in-hand modifier that lowers the card's cost by CostToReduce, without letting it go below
 * zero.
 */
using UnityEngine;

public class EFFECT_REDUCECARDCOST : CardInHandMod
{
    #region variables
    public byte CostToReduce = 0;
    #endregion

    public override void ApplyEffect(CardInstanceProperty cip)
    {
        // The byte subtraction is done as int and clamped, so a cost of 2 minus 5 gives 0 instead
        // of wrapping around.
        cip.mCardCost.Data = (byte)Mathf.Max(0,cip.mCardCost.Data - CostToReduce);
    }
}
