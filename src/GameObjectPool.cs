/*
 * Keeps deactivated GameObjects in lists keyed by a name string, so they can be handed out again
 * instead of instantiated. Recycling deactivates the object, stops and clears any particle system,
 * turns off a legacy emitter, and appends the object to the list for its key. Requesting looks up
 * the list under the prefab's name and removes a random entry from it. If none is available, it
 * instantiates the prefab and parents it under the ragdoll storage, then activates the result.
 * State is shared through the static Singleton and its dictionary, so an object is only found
 * again if it was recycled under its prefab's name.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectPool {


	public static GameObjectPool Singleton = new GameObjectPool();
	
	
	public Dictionary<string, List<GameObject>> ThePool = new Dictionary<string, List<GameObject>>(); 

	public void RecycleGameObject(string name, GameObject ins)
	{
		ins.SetActive(false);
		
		ParticleSystem ps = ins.particleSystem;
		ParticleEmitter pe = ins.particleEmitter;
		if (ps)
		{
			ps.Stop();
			ps.Clear();
		}
		
		if (pe)
		{
			pe.emit = false;
		}
		
		List<GameObject> _goList;
		// TryGetValue leaves _goList null when the key is absent, so the first recycle under a
		// name creates and registers its list.
		ThePool.TryGetValue(name, out _goList);
		if(_goList == null)
		{
			_goList = new List<GameObject>();
			ThePool.Add(name, _goList);
		}
		
		_goList.Add(ins);
		
	}



	public void RecycleGameObject(GameObject prefab, GameObject ins)
	{
		RecycleGameObject(prefab.name, ins);
	}

	public GameObject RequestForGameObject(GameObject prefab)
	{

		if(prefab == null)
		{
			Debug.LogError("WHY THE FUCK IAM NULL");
		}
		List<GameObject> _goList;
		ThePool.TryGetValue(prefab.name, out _goList);
		GameObject yo=null;
		if(_goList != null && _goList.Count != 0)
		{
			// The int overload of Random.Range excludes the upper bound, so with 3 pooled objects
			// the index is 0, 1 or 2. RemoveAt keeps the handed-out object out of the pool until
			// it is recycled again.
			int rRand = Random.Range(0, _goList.Count);
			yo =_goList[rRand];
			_goList.RemoveAt(rRand);

		}

		if(yo==null)
		{
			yo = GameObject.Instantiate(prefab) as GameObject;


			GameUtil.AssignChildParent(yo, RootManager.Singleton.ragdollStorage);



		}
		
		if(!yo.activeSelf)
		{
			yo.SetActive(true);
		}
		
		return yo;
	}


	public GameObject RequestForGameObject(GameObject prefab, Vector3 pos)
	{
		
		if(prefab == null)
		{
			Debug.LogError("WHY THE FUCK IAM NULL");
		}
		List<GameObject> _goList;
		ThePool.TryGetValue(prefab.name, out _goList);
		GameObject yo=null;
		if(_goList != null && _goList.Count != 0)
		{
			int rRand = Random.Range(0, _goList.Count);
			yo =_goList[rRand];
			_goList.RemoveAt(rRand);
			
		}
		
		if(yo==null)
		{
			yo = GameObject.Instantiate(prefab, pos, Quaternion.identity) as GameObject;

			GameUtil.AssignChildParent(yo, RootManager.Singleton.ragdollStorage);
			
		}
		else
		{
			// A reused object keeps its old position, so only reused objects are moved here; new
			// ones are placed by Instantiate.
			yo.transform.position = pos;
		}
		
		if(!yo.activeSelf)
		{
			yo.SetActive(true);
		}
		
		return yo;
	}
	
}
