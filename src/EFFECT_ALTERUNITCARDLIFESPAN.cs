/*
 * Card-in-hand modifier that overwrites the card instance's AlteredLifespan with the configured
 * NewLifespan value.
 */
using UnityEngine;

public class EFFECT_ALTERUNITCARDLIFESPAN : CardInHandMod
{
    #region variables

    public int NewLifespan;
    #endregion

    public override void ApplyEffect(CardInstanceProperty cip)
    {
        cip.AlteredLifespan = NewLifespan;
    }
}
