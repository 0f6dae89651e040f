/*
 * Projectile arcs, from high angle down to negative, with None at zero.
 */
using UnityEngine;

public enum ProjectileMotionType
{
	None,
	HighAngle,
	MidAngle,
	LowAngle,
	Negative,
	_ = None
}
