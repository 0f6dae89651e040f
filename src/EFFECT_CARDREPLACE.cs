/*
 * Picks one card from the player's server-side deck that matches both the configured element and
 * the configured card type. It removes that card from the deck and flags it as needing
 * replacement. When no deck card matches, it performs a random draw instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class EFFECT_CARDREPLACE : MonoBehaviour
{
    public ElementEnum ReplacedCardElement;
    public CardType ReplacedCardType;

    /// <summary>
    /// Scratch list reused across calls and cleared at the start of each one; it holds the matching
    /// deck cards.
    /// </summary>
    private List<CardInstanceProperty> _filteredList = new List<CardInstanceProperty>();
    public void ApplyEffect(CardHandAgent playerCardAgent)
    {
        _filteredList.Clear();

	    for (int i = 0; i < playerCardAgent.ServerCardsInDeck.Count; i++)
    	{
    	    CardBase cb = CardObjectManager.Singleton.GetCardContent(playerCardAgent.ServerCardsInDeck[i].mCardId.Data);
    		
    	    if ((cb.TheCardElement == ReplacedCardElement) && (cb.TheCardType == ReplacedCardType))
            {
                _filteredList.Add(playerCardAgent.ServerCardsInDeck[i]);
            }
    	}

        // With no match, a random card is drawn and nothing is removed or flagged.
        if (_filteredList.Count == 0)
        {
            playerCardAgent.RandomDrawACard();
            return;
        }
        // The integer Range excludes its upper bound, so with 3 matches the index is 0, 1 or 2.
        int TheRandomResult = UnityEngine.Random.Range(0,_filteredList.Count);
        CardInstanceProperty TheChosenOne = _filteredList[TheRandomResult];
        playerCardAgent.ServerCardsInDeck.Remove(TheChosenOne);
        // The card is flagged only after it has been taken out of the deck list.
        TheChosenOne.mCardStatus.Data = (byte)CardStatus.NeedReplace;
        
    }
}
