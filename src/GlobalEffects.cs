using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the map-wide auras in play, so formations that appear later (summoned, spawned or duplicated)
/// get their child effects too.
/// </summary>
public class GlobalEffects
{
	private static GlobalEffects _singleton;
	public List<Buff_Aura> TheGlobalAuras = new List<Buff_Aura>();

	public static GlobalEffects Singleton
	{
		get
		{
			if (_singleton == null)
			{
				_singleton = new GlobalEffects();
			}
			return _singleton;
		}
	}

	public void ApplyEffectsToFormation(Formation formation)
	{
		for (int i = 0; i < TheGlobalAuras.Count; i++)
		{
			// Map-wide auras have no trigger; the aura itself skips its own formation.
			TheGlobalAuras[i].AddBuffToFormation(formation, null);
		}
	}
}
