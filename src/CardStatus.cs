/*
 * Card locations, from no status through deck, hand and field to vanished or graveyard.
 */
using UnityEngine;

public enum CardStatus
{
	None,
	MainDeck,
	InHand,
	InField,
	Vanished,
	Graveyard,
	InDeck = MainDeck, Used = InField, SentToClient = Vanished, NeedReplace = InHand
}
