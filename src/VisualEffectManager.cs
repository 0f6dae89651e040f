using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pool of client-side visual effects, keyed by prefab name like GameObjectPool. An instance
/// carries its prefab's name, so it goes back to the list it came from when recycled.
/// </summary>
public class VisualEffectManager
{
	private static VisualEffectManager _singleton;

	public static VisualEffectManager Singleton
	{
		get
		{
			if (_singleton == null)
			{
				_singleton = new VisualEffectManager();
			}
			return _singleton;
		}
	}

	public Dictionary<string, List<GameObject>> EffectCacheList = new Dictionary<string, List<GameObject>>();

	/// <summary>
	/// Returns an active instance of the prefab, reused from the pool when one is there. Entries
	/// destroyed while pooled (with a parent they were left under) are dropped.
	/// </summary>
	public GameObject GetVisualEffect(GameObject prefab)
	{
		if (prefab == null)
		{
			Debug.LogError("GetVisualEffect: no prefab");
			return null;
		}

		GameObject effect = null;
		List<GameObject> cached;
		if (EffectCacheList.TryGetValue(prefab.name, out cached))
		{
			while (effect == null && cached.Count > 0)
			{
				effect = cached[cached.Count - 1];
				cached.RemoveAt(cached.Count - 1);
			}
		}

		if (effect == null)
		{
			effect = GameObject.Instantiate(prefab) as GameObject;
			effect.name = prefab.name;
		}

		if (!effect.activeSelf)
		{
			effect.SetActive(true);
		}
		return effect;
	}

	/// <summary>
	/// Starts or stops the particles under the object; enabling also activates it. Disabling
	/// leaves the object active, so it can be used on a unit without hiding the unit.
	/// </summary>
	public void EnableEffect(GameObject effect, bool enable)
	{
		if (effect == null)
		{
			return;
		}

		if (enable && !effect.activeSelf)
		{
			effect.SetActive(true);
		}

		ParticleSystem[] systems = effect.GetComponentsInChildren<ParticleSystem>(true);
		for (int i = 0; i < systems.Length; i++)
		{
			if (enable)
			{
				systems[i].Play();
			}
			else
			{
				systems[i].Stop();
				systems[i].Clear();
			}
		}

		ParticleEmitter[] emitters = effect.GetComponentsInChildren<ParticleEmitter>(true);
		for (int i = 0; i < emitters.Length; i++)
		{
			emitters[i].emit = enable;
		}
	}

	/// <summary>
	/// Stops and hides the effect and keeps it for the next GetVisualEffect of the same prefab.
	/// </summary>
	public void RecycleEffect(GameObject effect)
	{
		if (effect == null)
		{
			return;
		}

		EnableEffect(effect, false);
		effect.SetActive(false);
		if (RootManager.Singleton != null)
		{
			GameUtil.AssignChildParent(effect, RootManager.Singleton.TheEffectPool);
		}

		List<GameObject> cached;
		if (!EffectCacheList.TryGetValue(effect.name, out cached))
		{
			cached = new List<GameObject>();
			EffectCacheList.Add(effect.name, cached);
		}
		if (!cached.Contains(effect))
		{
			cached.Add(effect);
		}
	}
}
