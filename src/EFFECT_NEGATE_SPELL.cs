/*
 * Card effect that overrides the server-side primary effect with an empty body.
 */
using UnityEngine;

public class EFFECT_NEGATE_SPELL : CardBaseEffect
{
    #region Method
    public override void PrimaryEffectOnServer(ApplyEffectTask uct)
    {
    }
    #endregion
}
