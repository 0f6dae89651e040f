/*
 * Stat states: normal, buffed or debuffed.
 */
using UnityEngine;

public enum StatsStatus
{
	Normal,
	Buff,
	Debuff
}
