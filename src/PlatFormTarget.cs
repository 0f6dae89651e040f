/// <summary>
/// Platform targets; Win32 is another name for PC and shares its value.
/// </summary>
public enum PlatFormTarget
{
	PC,
	Win32 = PC,
	PC_GUI,
	EDITOR,
	PS4,
	IOS
}
