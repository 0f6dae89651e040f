/// <summary>
/// Has no named members, so a value of it is 0 by default.
/// </summary>
public enum UnitSFX
{
}
