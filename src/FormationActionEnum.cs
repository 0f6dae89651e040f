/*
 * What a formation is doing: idling, melee, ranged attack or moving.
 */
using UnityEngine;

public enum FormationActionEnum
{
	Idle,
	Melee,
	Range,
	Move
}
