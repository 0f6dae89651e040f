/*
 * Card border styles; None is zero and the default value.
 */
using UnityEngine;

public enum CardBoarderEnum
{
	None,
	Champion,
	Unit,
	Skill
}
