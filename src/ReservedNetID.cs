/// <summary>
/// Team bases take ids 1 and 2; NONE, zero, asks for a free id.
/// </summary>
public enum ReservedNetID
{
	NONE = 0,
	INVALID = NONE,
	TeamBase1 = 1,
	TeamBase2 = 2,
	MOVE_RANGE_INDICATOR,
	ARENA
}
