/*
 * Serializable set of unit trait flags, plus damage and morale ratio constants, with a subset test
 * between two trait sets.
 */
using UnityEngine;
using System;

[Serializable]
public class Traits : IGameData
{
    public const float BULWARK_DMGRATIO = 0.65f;
    public const float DIVINE_DMGRATIO = 0.5f;
    public const float DIVINE_MORALERATIO = 0.5f;

    public bool HasFlying = false;
    public bool HasConvert = false;
    public bool IsUndead = false;
    public bool IsWolfkin = false;
    public bool HasBulwark = false;
    public bool HasBloodThirst = false;
    public bool HasDivine = false;
    public bool HasDevout = false;

	public bool HasSpellAttuned = false;

	//default constructor
	public Traits()
	{
		
	}

	/// <summary>
	/// Returns true when every flag set on other is also set here, checking one flag at a time. An
	/// other with no flags set always gives true.
	/// </summary>
	public bool Contains(Traits other)
	{
		if (other.HasFlying && !HasFlying)
        {
            return false;
        }

		if (other.HasConvert && !HasConvert)
        {
            return false;
        }

		if (other.IsUndead && !IsUndead)
        {
            return false;
        }

        if (other.IsWolfkin && !IsWolfkin)
        {
            return false;
        }

        if (other.HasBulwark && !HasBulwark)
        {
            return false;
        }
        if (other.HasBloodThirst && !HasBloodThirst)
        {
            return false;
        }
        if (other.HasDivine && !HasDivine)
        {
            return false;
        }

        if (other.HasDevout && !HasDevout)
        {
            return false;
        }

        if (other.HasSpellAttuned && !HasSpellAttuned)
        {
            return false;
        }

		return true;
	}
}
