/*
 * Where an attacker stands against its target: normal, flank or rear.
 */
using UnityEngine;

public enum AttackerPositioning
{
	Normal,
	Flank,
	Rear,
}
