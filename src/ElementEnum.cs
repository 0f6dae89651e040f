/*
 * Card and unit elements, with Neutral last.
 */
using UnityEngine;

public enum ElementEnum
{
	Light,
	Dark,
	Earth,
	Water,
	Fire,
	Neutral,
	Nature = Light
}
