/// <summary>
/// Team ids 0, 1 and 2, each with alias names; Friendly, Hostile and Divine take 3 to 5.
/// </summary>
public enum TeamBaseEnum
{
	None = 0,
	NONE = None,
	Nil = None,
	NA = None,
	ALL = None, // ColorUtil draws None as neutral
	Team1 = 1,
	ONE = Team1,
	TeamSelf = Team1,
	EHoLDER = Team1,
	Red = Team1,
	Team2 = 2,
	TWO = Team2,
	ERuRi = Team2,
	Blue = Team2,
	Friendly,
	Hostile,
	Divine
}
