/*
 * Keys for sorting cards: id, name, cost or element.
 */
using UnityEngine;

public enum CardSortEnum
{
	ID,
	Name,
	Cost,
	Element,
	None
}
