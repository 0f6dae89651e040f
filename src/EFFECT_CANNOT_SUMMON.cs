/*
 * Card effect that overrides the server-side primary effect with an empty body.
 */
using UnityEngine;

public class EFFECT_CANNOT_SUMMON : CardBaseEffect
{
	
    #region Method
    public override void PrimaryEffectOnServer(ApplyEffectTask uct)
    {
    }
	#endregion
}
