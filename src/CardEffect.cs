using UnityEngine;

/// <summary>
/// Base for card effects on the player's own cards: CardHandAgent runs every CardEffect on (or under)
/// a used card's skill object before the skill's effects.
/// </summary>
public abstract class CardEffect : MonoBehaviour
{
    public abstract void ApplyEffect(CardHandAgent cardHandAgent, bool isFromChampionCard);
}
