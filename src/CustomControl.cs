/// <summary>
/// Two control inputs: Confirm (value 0) and Cancel (value 1).
/// </summary>
public enum CustomControl
{
	Confirm,
	Cancel
}
