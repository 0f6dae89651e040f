/*
 * Global entry point that takes a pooled copy of an effect prefab from VisualEffectManager, places
 * it under the effects root, and starts its EffectPlayer on a caster and target or at a position.
 * A null prefab, or a prefab without an EffectPlayer, makes both play methods return null.
 */
using UnityEngine;

public class EffectPlayerManager
{
    /// <summary>
    /// The constructor reassigns Singleton, so the most recently constructed instance is the one in
    /// use.
    /// </summary>
    public static EffectPlayerManager Singleton = new EffectPlayerManager();
    
    public EffectPlayerManager()
    {
        Singleton = this;
    }
    
    EffectPlayer CreateEffectInst(GameObject effectPrefab)
    {
		if(effectPrefab == null)
		{
			return null;	
		}
		
        GameObject clone = VisualEffectManager.Singleton.GetVisualEffect(effectPrefab);
        GameUtil.AssignChildParent(clone, RootManager.Singleton.TheEffects);

        return clone.GetComponent(typeof(EffectPlayer)) as EffectPlayer;
    }

    public EffectPlayer PlayEffectToTarget(GameObject effect, GameObject caster, GameObject target = null, float playBackSpeed = 1)
    {
        EffectPlayer ep = CreateEffectInst(effect);
		if(ep != null)
		{
			if(!ep.gameObject.activeSelf)
			{
				ep.gameObject.SetActive(true);
			}
			// The caster is the avatar used for bone lookups; target receives the visuals marked
			// for the target avatar.
			ep.PlayToTarget(caster, target, playBackSpeed);
			return ep;
		}

        return null; 
    }

    public GameObject PlayEffectToPosition(GameObject effect, GameObject owner, Vector3 position)
    {
        EffectPlayer ep = CreateEffectInst(effect);
		if(ep != null)
		{
        	ep.PlayToPosition(position);
			return ep.gameObject;
		}
        
		return null;
    }
}
