/*
 * Waits waitSecsBeforeSpawn seconds after each enable, then produces one child effect from prefab:
 * a fresh instance on the server, or a pooled effect on clients that is reused on later enables.
 * Disabling hides the effect.
 */
using UnityEngine;
	
	public class DelayEffectSpawn : MonoBehaviour {
		private float timeCounter;
		private bool spawned;
		public GameObject prefab;
		public float waitSecsBeforeSpawn = 2f;
		private GameObject _createdObject;
	
		private void OnEnable() {
			// Reset on every enable so the delay restarts each time the object is reactivated.
			this.spawned = false;
			this.timeCounter = 0f;
		}
	
		private void OnDisable() {
			if(_createdObject != null)
			{
				_createdObject.SetActive(false);
			}
		}
	
		private void Update() {
			if (!this.spawned) {
				this.timeCounter += Time.deltaTime;
				if (this.timeCounter >= this.waitSecsBeforeSpawn) {
					this.spawned = true;
	
					//스스로 생성
					if (GameUtil.TheApplication == ApplicationEnum.Server) {
						_createdObject = GameUtil.CreateGameObjectByPrefab(this.prefab);
						_createdObject.transform.parent = gameObject.transform;
						_createdObject.transform.localPosition = Vector3.zero;
						_createdObject.transform.localRotation = Quaternion.identity;
					}

					//객체 풀링으로 생성
					else
					{
						// The pooled object is fetched once and kept in _createdObject; later
						// cycles only reactivate it, keeping its earlier placement.
						if(_createdObject == null)
						{
							//오브젝트가 미리 할당되지 않았으면
							_createdObject = VisualEffectManager.Singleton.GetVisualEffect(this.prefab);
							_createdObject.transform.parent = gameObject.transform;
							_createdObject.transform.position = gameObject.transform.position;
							_createdObject.transform.rotation = gameObject.transform.rotation;
							VisualEffectManager.Singleton.EnableEffect(_createdObject, true);
						}
						else
						{
							_createdObject.SetActive(true);
						}

					}
				}
			}
		}
	}
