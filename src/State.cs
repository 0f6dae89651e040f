[System.Flags]
public enum State
{
	Trapped = 1, // the ControlMask bits of the state mask: cannot move, attack, use skills
	Disarmed = 2,
	Confused = 4
}
