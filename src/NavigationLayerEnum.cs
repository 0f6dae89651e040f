[System.Flags]
public enum NavigationLayerEnum
{
	Walkable = 1,
	LE_BRIDGE = 4, // also passed as an area index to SetLayerCost, where 4 is the flying area
	LE_TERRAIN = 8,
	BuildingLandGun = 32,
	NoFly = 64,
	Creep = 128,
	Platform = 256,
	FormationLayer = 512,
	NonWater_Invulnerable = 1024,
	Everything = -1,
	LE_ALL = Everything,
	Greatest = Everything
}
