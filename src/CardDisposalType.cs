/*
 * Where a disposed card goes: the graveyard or banishment.
 */
using UnityEngine;

public enum CardDisposalType
{
    Graveyard,
	Banish,
}
