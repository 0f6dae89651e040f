/// <summary>
/// Conditions for instant death: none, or on entering melee engagement.
/// </summary>
public enum InstDeathConditionalEnum
{
	None,
	OnMeleeEngaged,
	NONE = None
}
