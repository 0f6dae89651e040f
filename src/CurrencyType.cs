/*
 * Currencies: Gold, which is zero and the default, and premium tickets.
 */
using UnityEngine;

public enum CurrencyType
{
	Gold,
	PremiumTicket,
	Money = Gold, Scoin = PremiumTicket
}
