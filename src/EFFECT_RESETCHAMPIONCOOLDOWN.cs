/*
 * Card effect that resets the champion cooldown on the given hand agent, whatever the flag says.
 */
using UnityEngine;

public class EFFECT_RESETCHAMPIONCOOLDOWN : CardEffect
{

    public override void ApplyEffect(CardHandAgent cardHandAgent, bool isFromChampionCard)
    {
        cardHandAgent.ResetChampionCooldown();
    }
}
