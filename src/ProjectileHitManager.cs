/*
 * Counts an object's lifetime from Reset, and once LifeTime seconds have passed, deactivates it
 * and returns it to GameObjectPool under ThePrefab, moving it under the effect pool root.
 */
using UnityEngine;

public class ProjectileHitManager : MonoBehaviour
{
    public GameObject ThePrefab { get; set; }
    /// <summary>
    /// Must be called when the object is reused, because recycling does not clear _liveTime.
    /// </summary>
    public void Reset()
    {
        _liveTime = 0;
    }
    
    void Update()
    {
        _liveTime += Time.deltaTime;
        // Recycles on the first frame where the elapsed time is strictly greater than LifeTime.
        if(LifeTime < _liveTime)
        {
            RecycleThis();
        }
    }
    
    float _liveTime = 0f;
    public float LifeTime = 2f;
    
    internal void RecycleThis()
    {
        if(this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(false);
        }
        // ThePrefab must be set by whoever spawned this object, since the pool files the object
        // under that key.
        GameObjectPool.Singleton.RecycleGameObject(ThePrefab, this.gameObject);
        GameUtil.AssignChildParent(this.gameObject, RootManager.Singleton.TheEffectPool);
    }
}
