/*
 * Recycles an arrow after LifeTime seconds, or when it touches a layer 11 object or its target
 * formation. On a touch it can first place a pooled hit effect at the arrow's position.
 */
using UnityEngine;

public class AutoDestroyScript : MonoBehaviour {
    public float LifeTime = 2f;
    public bool SpawnOnDestroy = false;
    public GameObject ObjSpawn;

    SimpleArrowProjectile ArrowController;
    public float liveTime;

    void Awake() {
        ArrowController = GetComponent(typeof(SimpleArrowProjectile)) as SimpleArrowProjectile;
        // Every instance starts with a LifeTime of 10 seconds, replacing any value set on the
        // component.
        LifeTime = 10;
    }

    /// <summary>
    /// Used when the arrow is reused from the pool: clearing liveTime restarts the lifetime count.
    /// </summary>
    public void Reset() {
        liveTime = 0;
    }

    void Update() {
        liveTime += Time.deltaTime;
        // Once liveTime passes LifeTime, TryRecycle deactivates the object, which stops further
        // Updates.
        if (LifeTime < liveTime) {
            if (ArrowController) {
                ArrowController.TryRecycle();
            }
        }
    }

    void OnTriggerEnter(Collider other) {
        if (other.gameObject.layer == (int)LayerEnum.Terrain || other.gameObject == ArrowController.TargetFormation) {
            //create fire effect and dispose of arrow obj
            if (SpawnOnDestroy) {
                GameObject go = GameObjectPool.Singleton.RequestForGameObject(ObjSpawn, gameObject.transform.position);
                GameUtil.AssignChildParent(go, RootManager.Singleton.TheEffects);
                ProjectileHitManager phm = go.GetComponent(typeof(ProjectileHitManager)) as ProjectileHitManager;
                phm.ThePrefab = ObjSpawn;
                phm.Reset();
            }
            if (ArrowController) {
                ArrowController.TryRecycle();
            }
        } 
    }
}
