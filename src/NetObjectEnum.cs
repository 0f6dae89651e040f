/// <summary>
/// Net entity kinds; spawning finds each kind's prefabs by matching SpawnInfo.Kind.
/// </summary>
public enum NetObjectEnum
{
	INVALID,
	Army,
	Formation,
	SpawnNexus,
	Building,
	TerrainTrigger,
	CapturePoint,
	SERVERAREAENTITY,
	MoveRangeMarker,
	AI_Mech_Squad
}
