/*
 * Carries four visibility flags with no behaviour of its own.
 */
using UnityEngine;

public class TeamSightParams
{
	public bool IsVisible;
	public bool IsInTallGrass;
	public bool IsStealthed;
	public bool CanHideInGrass;
}
