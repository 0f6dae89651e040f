/*
 * Card rarity tiers; values rise in the declared order.
 */
using UnityEngine;

public enum CardRarity
{
	Common,
	Uncommon,
	Rare,
	UltraRare,
	SuperRare
}
