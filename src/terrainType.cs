/*
 * Terrain kinds, with OPEN at zero as the default.
 */
using UnityEngine;

public enum TerrainType
{
	OPEN,
	TALLGRASS,
	RIVERCROSSING,
	DIFFICULT,
	POISONOUS,
	SHELTER
}
