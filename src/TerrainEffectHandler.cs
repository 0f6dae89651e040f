/*
 * Keeps the list of terrain trigger volumes a formation stands in, updated on entering and leaving
 * objects tagged TerrainTrigger. The formation's configurator is told of each change, and terrain
 * queries are answered from this list.
 */
using UnityEngine;
using System.Collections.Generic;

public class TerrainEffectHandler : MonoBehaviour
{
	public TerrainType FormationTerrain;
	public Formation TheFormation;

	private List<TerrainTrigger> _terrainTriggers = new List<TerrainTrigger>();
	
	void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("TerrainTrigger"))
		{
			TerrainTrigger tTrigger = other.gameObject.GetComponent<TerrainTrigger>();
			_terrainTriggers.Add(tTrigger);
			TheFormation.PConfig.NotifyTerrainStatus();
		}
	}

	void OnTriggerExit(Collider other)
	{
		if(other.CompareTag("TerrainTrigger"))
		{
			TerrainTrigger tTrigger = other.gameObject.GetComponent<TerrainTrigger>();
			_terrainTriggers.Remove(tTrigger);
			TheFormation.PConfig.NotifyTerrainStatus();
		}
	}

	public bool IsInTerrain(TerrainType terrainType)
	{
		for(int i = 0; i < _terrainTriggers.Count; i++)
		{
			if(_terrainTriggers[i].TriggerTerrain == terrainType)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Two formations match when they share any terrain ID. This reads the other formation's list
	/// directly.
	/// </summary>
	public bool HasSameTerrainID(Formation otherFormation)
	{
		for(int i = 0; i < _terrainTriggers.Count; i++)
		{
			for(int j = 0; j < otherFormation.TheTerrainEffectHandler._terrainTriggers.Count; j++)
			{
				if(_terrainTriggers[i].TerrainID == otherFormation.TheTerrainEffectHandler._terrainTriggers[j].TerrainID)
					return true;
			}
		}
		return false;
	}

	public float GetPercentHealthDPS()
	{
		// Overlapping poison zones don't add up: zones at 5 and 12 give 0.12, and no poison gives
		// 0.
		float max = 0f;
		for(int i = 0; i < _terrainTriggers.Count; i++)
		{
			if(_terrainTriggers[i].TriggerTerrain == TerrainType.POISONOUS)
				max = Mathf.Max(max, _terrainTriggers[i].PercentHealthDPS / 100f);
		}
		return max;
	}
}
