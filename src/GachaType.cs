/*
 * Gacha draw kinds: normal or premium.
 */
using UnityEngine;

public enum GachaType
{
	Normal,
	Premium
}
