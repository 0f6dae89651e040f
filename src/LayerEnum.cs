/// <summary>
/// Values are Unity layer indices: GameUtil.GetLayerMask shifts one left by the value, so Terrain
/// 11 gives mask 2048.
/// </summary>
public enum LayerEnum
{
	Default = 0,
	Soldier = 8,
	FORMATION = 9,
	UnitRaycastTarget = 10,
	Terrain = 11,
	TerrainExtra = 12,
	Road = 13,
	TrooperPath = 14,
	WATER_COLLIDER = 15,
	Debris = 16,
	Walls = 17,
	GridInteract = 18,
	GroundMarker = 19,
	InteractiveBullet = 20,
	PARTICLE = 21,
	Radar = 22,
	BLOCK = 23,
	PLANET = 24,
	BuildingBlock = 25,
	MinimapSymbol = 26
}
