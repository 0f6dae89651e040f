/// <summary>
/// Holds a single tag, ProjectileSiegeSkyToGround, whose value is zero.
/// </summary>
public enum TagEnum
{
	ProjectileSiegeSkyToGround
}
