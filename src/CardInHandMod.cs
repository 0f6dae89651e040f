using UnityEngine;

/// <summary>
/// Base for effects that change one card instance of a player's hand (cost, targeting, lifespan).
/// </summary>
public abstract class CardInHandMod : MonoBehaviour
{
    public abstract void ApplyEffect(CardInstanceProperty cip);
}
