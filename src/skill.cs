/*
 * Skill states (available or cooling down) and skill kinds (active or passive).
 */
using UnityEngine;

public enum SkillStatus 
{ 
	Available, 
	CoolingDown, 
	Cast = CoolingDown
}

public enum SkillTypeEnum 
{
	Active, 
	Passive
}
