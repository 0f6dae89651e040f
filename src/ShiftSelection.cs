/// <summary>
/// Selection steps whose values, -1, 0 and +1, give a signed offset.
/// </summary>
public enum ShiftSelection
{
	Left = -1,
	Current = 0, Zero = Current,
	Right = 1
}
