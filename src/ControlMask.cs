/// <summary>
/// Flags for actions a formation may be prevented from taking: moving, attacking or using skills.
/// </summary>
public enum ControlMask {CANNOT_MOVE, CANNOT_ATTACK, CANNOT_USESKILL}
