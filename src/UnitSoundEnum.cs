/// <summary>
/// Four values, numbered in the order listed: SelectUnit is 0 and Death is 3.
/// </summary>
public enum UnitSoundEnum
{
	SelectUnit,
	MoveUnit,
	Attack,
	Death
}
