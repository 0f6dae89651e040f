/*
 * Ambient sound ids, with the only member pinned explicitly to zero.
 */
using UnityEngine;

public enum AmbientSnd
{
	WitchHutSwarm = 0,
}
