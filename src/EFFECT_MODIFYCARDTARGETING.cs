/*
 * Card-in-hand modifier that stores the NewTargeting enum, as a byte, in the card instance's
 * targeting field.
 */
using UnityEngine;

public class EFFECT_MODIFYCARDTARGETING : CardInHandMod
{
    #region variables
    public Targeting NewTargeting;
    #endregion

    public override void ApplyEffect(CardInstanceProperty cip)
    {
        cip.mTargeting.Data = (byte)NewTargeting;
    }
}
