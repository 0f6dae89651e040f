/// <summary>
/// Whether a skill is ready for use or still cooling down.
/// </summary>
public enum SkillStatusEnum
{
	Ready = 0,
	CoolingDown = 1
}
