/*
 * Animation phases, from None through Start, Loop and End.
 */
using UnityEngine;

public enum AnimationStateEnum
{
	None = 0,
	Start = 1,
	Loop = 2,
	End = 3,
}
