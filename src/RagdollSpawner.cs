/*
 * Swaps a unit for a pooled ragdoll. CreateRagdoll fetches the ragdoll prefab for the actor type
 * once, takes an instance from GameObjectPool and copies this object's transform onto it. It then
 * resets the instance's handler, links the handler back to this spawner, and moves this object to
 * y = -999. RecycleRagdoll, called by the handler, reparents the instance to the pool storage and
 * returns it to the pool under the prefab's name.
 */
using UnityEngine;

public class RagdollSpawner : MonoBehaviour {

	GameObject _rd;

	public GameObject Ragdoll {
		get;
		set;
	}

	public GameObject CreateRagdoll(ActorEnum ae)
	{
		if(Ragdoll == null)
		{
			Ragdoll = FormationDataMB.Singleton.GetRagDoll(ae);


		}


		RagdollHandler rHandler = null;


		_rd = GameObjectPool.Singleton.RequestForGameObject(Ragdoll);
        _rd.transform.position = this.transform.position;
        _rd.transform.rotation = this.transform.rotation;
        _rd.transform.localScale = this.transform.localScale;
		
		_rd.SetActive(true);
		rHandler = _rd.GetComponent(typeof(RagdollHandler)) as RagdollHandler;

		rHandler.Reset();

		PositionRagdoll(this.gameObject);

		GameUtil.AssignChildParent(_rd, RootManager.Singleton.ragdollStorage);

		rHandler.TheSpawner = this;


		
		this.gameObject.transform.position = new Vector3(0, -999, 0);    
		return _rd;		
	}


	void PositionRagdoll(GameObject transformForSearch) {
		
	}
	
	void TraverseRagdollTree(GameObject transformForSearch, string partName, Vector3 partPos, Quaternion partRot) {
		
		
		Transform ragdollFullTransform = transformForSearch.transform;
		Transform partTransform = ragdollFullTransform.Find(partName);
		if (partTransform != null) {
			partTransform.position = partPos;
			partTransform.rotation = partRot;
		}
		
		
	}

	internal void RecycleRagdoll() {
		GameUtil.AssignChildParent(_rd, RootManager.Singleton.ragdollStoragePool);

		GameObjectPool.Singleton.RecycleGameObject(Ragdoll, _rd);
		
	}
}
