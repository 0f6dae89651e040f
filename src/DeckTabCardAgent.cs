/*
 * Keeps an editable deck of one champion card plus normal cards grouped into DeckCardEntry counts,
 * backed by the DataCardIDCountList given to ReadData. ReadData must run before RequestToSaveDeck,
 * which writes into that same list. In that list, entry 0 is the champion and later entries are
 * card ids with counts. Saving needs a champion and exactly 40 normal copies; it then rebuilds the
 * list in the same layout and asks the lobby player agent to save. CanAddCard throws instead of
 * returning false when it refuses a card.
 */
using UnityEngine;
using System.Collections.Generic;

// This class behaves like an interface between data and the cards on the UI.

public class DeckTabCardAgent
{
    public CardBase TheChampionCard;
    /// <summary>
    /// The list object received in ReadData; saving clears and refills it in place, so any other
    /// holder of that reference sees the new deck.
    /// </summary>
    private DataCardIDCountList TheContent;

    public List<DeckCardEntry> TheNormalCards = new List<DeckCardEntry>();

    /// <summary>
    /// Removes one copy. Returns true only when the last copy went and the entry was dropped;
    /// returns false when copies remain or the card is absent. Returning right after Remove keeps
    /// the foreach from going on over a changed list.
    /// </summary>
    public bool RemoveNormalCard(CardBase cb)
    {
        foreach (DeckCardEntry cbp in TheNormalCards)
        {
            if (cbp.TheCard == cb) //Finding the card with the same ID
            {
                if (!cbp.ReduceOne())
                {
                    TheNormalCards.Remove(cbp);
                    return true;
                }
                else
                    return false;
            }
        }

        return false;
    }
    public void RemoveAllNormalCards()
    {
        TheNormalCards.Clear();
    }

    /// <summary>
    /// Counts copies, not entries: entries of 3 and 2 give 5.
    /// </summary>
    internal int GetNormalCardNum()
    {
        int count = 0;
        for (int i = 0; i < TheNormalCards.Count; i++)
        {
            count += TheNormalCards[i].TheNumber;
        }
        return count;
    }

    internal bool RequestToSaveDeck()
    {
        bool saveResult = true;

        if (TheChampionCard == null)
        {
            return false;
        }

        // The 40 counts only normal copies; the champion is checked separately above.
        if (GetNormalCardNum() != 40)
        {
            return false;
        }

        Debug.LogError("Debug:Save Cards START");

        //1. Remove Everything
        TheContent.Data.Clear();

        //2. Save the champion card
        Debug.LogError("Debug: Champion card " + TheChampionCard.CardId);
        // The champion goes first with count 1 because ReadData reads entry 0 as the champion. The
        // byte cast keeps only the low 8 bits of each card id.
        TheContent.Data.Add(new CardIDCount((byte)TheChampionCard.CardId, 1));

        //3. Save the normal cards
        for (int i = 0; i < TheNormalCards.Count; i++)
        {
            CardIDCount cic = new CardIDCount((byte)TheNormalCards[i].TheCard.CardId, TheNormalCards[i].TheNumber);
            TheContent.Data.Add(cic);
        }

        Debug.LogError("Debug: Save Cards END");

        Debug.LogError("Debug: Total cards = " + TheContent.Data.Count);

        // Runs only after the shared list is fully rebuilt.
        LobbyPlayerAgent.Singleton.SaveCardSetting();

        return saveResult;

    }

    /// <summary>
    /// Matches existing entries by reference and increments the count, or else appends a new entry
    /// with count 1.
    /// </summary>
    public void AddNormalCard(CardBase cb)
    {
        foreach (DeckCardEntry dce in TheNormalCards)
        {
            if (dce.TheCard == cb)
            {
                dce.AddOne();
                return;

            }
        }
        TheNormalCards.Add(new DeckCardEntry(cb, 1));
    }

    internal void ReadData(DataCardIDCountList data)
    {
        TheContent = data;

        //Exit if nothing at all
        if (data.Data.Count == 0)
            return;

        // Reached only when the data has entries. An empty list returns earlier, leaving the
        // previous champion and cards in place even though TheContent already points at the new
        // list.
        TheNormalCards.Clear();

        //Check the champion First
        {
            // Entry 0's count is ignored; it is read only as the champion.
            ushort cardId = data.Data[0].cardId;
            CardBase cb = CardObjectManager.Singleton.GetCardContent(cardId);

            TheChampionCard = cb;
        }
        // Initialize Deck Values using read data.
        for (int i = 1; i < data.Data.Count; i++)
        {
            CardIDCount cardEntry = data.Data[i];
            ushort cardId = cardEntry.cardId;
            CardBase cb = CardObjectManager.Singleton.GetCardContent(cardId);

            // Each copy goes through AddNormalCard, so repeated ids in the data merge into one
            // entry with the summed count.
            for (int j = 0; j < cardEntry.count; j++)
            {
                AddNormalCard(cb);
            }
        }
        Debug.LogError("Debug:Read Card Data END ! " + data.Data.Count + " read");

    }

    /// <summary>
    /// Never returns false: the champion check throws first, then the stack-limit check. A card not
    /// yet in the deck passes.
    /// </summary>
    public bool CanAddCard(CardBase cb)
    {
        // Checking for champion vs unique card
        {

            if (cb == TheChampionCard)
            {
                throw new CardIsAChampionException("Cannot add card as [[FF0000]" + cb.CardName + "[-]] is your champion card.");
            }
            //Check for normal duplicates
            for (int i = 0; i < TheNormalCards.Count; i++)
            {
                if (TheNormalCards[i].TheCard == cb)
                {
                    // A card is refused once its count reaches the limit: with a limit of N, a
                    // card already at N throws and one at N-1 passes.
                    if (TheNormalCards[i].TheNumber >= GameUtil.NormalCardStackLimit)
                    {
                        throw new CardStackFullException("Cannot add the card [[FF0000]" + cb.CardName + "[-]] as you already have max stack in your deck.");
                    }
                    break;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// The champion counts as one copy, added to that card's normal copies.
    /// </summary>
    public int GetCardCountInDeck(CardBase cb)
    {
        int count = 0;
        // Checking for champion vs unique card
        {
            if (cb == TheChampionCard)
            {
                count++;
            }
            //Check for normal duplicates
            for (int i = 0; i < TheNormalCards.Count; i++)
            {
                if (cb == TheNormalCards[i].TheCard)
                {
                    count += TheNormalCards[i].TheNumber;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Same conditions that RequestToSaveDeck checks before saving.
    /// </summary>
    public bool IsDeckCompleted()
    {
        return (GetNormalCardNum() == 40 && TheChampionCard != null);
    }
}


/// <summary>
/// Thrown by CanAddCard when the card is the current champion; the message wraps the card name in
/// label color markup.
/// </summary>
public class CardIsAChampionException : System.Exception
{
    public CardIsAChampionException(string message)
        : base(message)
    {

    }

}

/// <summary>
/// Thrown by CanAddCard when that card's count already reached GameUtil.NormalCardStackLimit.
/// </summary>
public class CardStackFullException : System.Exception
{
    public CardStackFullException(string message)
        : base(message)
    { }
}

public class ChampionChoiceAlreadyInDeckException : System.Exception
{
    public ChampionChoiceAlreadyInDeckException(string message)
        : base(message)
    { }
}

public class CardNotUnitTypeException : System.Exception
{
    public CardNotUnitTypeException(string message)
        : base(message)
    { }
}
