/*
 * Buff direction with explicit values: none, up or down.
 */
using UnityEngine;

public enum FormationBuffOption 
{
	NoBuff = 0,
	UpBuff = 1,
	DownBuff = 2
}
