/*
 * Causes of team health loss; NONE is zero.
 */
using UnityEngine;

public enum TeamHealthDeductEnum 
{
    NONE,
	ByObjectiveCapturePoint,
	ByPeriodCapturePoint,
	FormationDead,
	NULL = NONE,
}
