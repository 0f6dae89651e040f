/*
 * Plays a set of visual effects attached to bones of an avatar, or at a world position, each after
 * its own delay, and returns itself to the shared pool when finished. PlayToTarget resolves a
 * parent for each visual through the avatar's EffectBoneCache, re-parents the visual with a zeroed
 * local transform, and starts one PlayEffects coroutine per visual. Each coroutine waits for
 * StartTime divided by the play speed, enables its visual, sets particle speed and calls
 * TryRecycle. Recycling needs two events in either order: a visual has played, and CleanUp was
 * called. Whichever of these comes last sends the object back to VisualEffectManager.
 */
using UnityEngine;
using System.Collections;

public class EffectPlayer : MonoBehaviour
{
	/// <summary>
	/// Set by MemberVisualEffectManager.AddSkilledEffectPlayer and cleared on recycle, so the
	/// unit's list drops this player.
	/// </summary>
	public MemberVisualEffectManager unitEffectManager {get;set;}
	public AnimationClip TheAnimation;
	public EffectData[] VisualEffects;
	
	EffectBoneCache TheEffectBoneCache; // cache bones for elmenets
	
	//NOTE: these variables are used to check whether to destroy the effect or not
	bool _hasPlayedVisuals;
	/// <summary>
	/// Both flags are reset in OnEnable, so a pooled instance reused from the pool starts without a
	/// pending recycle.
	/// </summary>
	bool _canDestroy;
	
	/// <summary>
	/// Visuals start hidden so a freshly created player shows nothing until played.
	/// </summary>
	public void Awake()
	{
		// Each entry and its TheVisual must be set, or this loop throws.
		for(int i = 0; i < VisualEffects.Length; i++)
		{
			VisualEffects[i].TheVisual.SetActive(false);
		}
	}
	
	public void OnEnable()
	{
		_hasPlayedVisuals = false;
		_canDestroy = false;
		
		for(int i = 0; i < VisualEffects.Length; i++)
		{
			VisualEffects[i].TheVisual.SetActive(false);
		}
	}
	
	/// <summary>
	/// Visuals are first moved back under this object, because playback re-parented them onto bones
	/// or targets; the pool then receives them together. _canDestroy is cleared so a later
	/// coroutine finishing does not recycle again. For example, if CleanUp runs before any delay
	/// ends, nothing happens until the first coroutine finishes.
	/// </summary>
	void TryRecycle()
	{
		if(_hasPlayedVisuals && _canDestroy)
		{
			//each children of this effect player should be an effect visual
			//should parent center child of this gameObject
			for(int i = 0; i < VisualEffects.Length; i++)
			{
				EffectData ed = VisualEffects[i];
				GameUtil.AssignChildParent(ed.TheVisual.gameObject, this.gameObject);
			}
			VisualEffectManager.Singleton.RecycleEffect(this.gameObject);	
			if(unitEffectManager != null)
			{
				unitEffectManager.RemoveEffectPlayer(this);
			}
			unitEffectManager = null;
			
			_canDestroy = false;
		}
	}
	
	GameObject GetEffectTarget(EffectData ed)
	{
		return TheEffectBoneCache.GetEffectTarget(ed);
	}
	
	
	internal void PlayToTarget(GameObject avatar, GameObject target, float playSpeed = 1)
	{
		// The cache is added to the avatar on first use and reused, so bone lookups are shared by
		// every effect played on that avatar.
		TheEffectBoneCache = avatar.GetComponent<EffectBoneCache>();
		if(TheEffectBoneCache == null)
		{
			TheEffectBoneCache = avatar.AddComponent<EffectBoneCache>();
		}
		
		for(int i = 0; i < VisualEffects.Length; i++)
		{
			// Target-avatar visuals go onto the target argument rather than the avatar. If the
			// target is null or inactive, the visual stays where it is and its coroutine still
			// runs.
			if(VisualEffects[i].TargetName == EffectBoneName.TheTargetAvatar)
			{
                
                if (target != null && target.activeSelf)
                {
                    GameUtil.AssignChildParent(VisualEffects[i].TheVisual, target);
                    Transform transform = VisualEffects[i].TheVisual.transform;
                    transform.localPosition = Vector3.zero;
                    transform.localRotation = Quaternion.identity;
                    transform.localScale = new Vector3(1, 1, 1);
                }
                else
                {
                    Debug.LogError("already disabled");
                }
			}
			else
			{
				// When no bone is found, the visual goes under the shared effects root without its
				// transform being reset.
				GameObject t = GetEffectTarget(VisualEffects[i]);
				if(t != null)
				{
                    if (t.activeSelf)
                    {
                        GameUtil.AssignChildParent(VisualEffects[i].TheVisual, t);
                        Transform transform = VisualEffects[i].TheVisual.transform;
                        transform.localPosition = Vector3.zero;
                        transform.localRotation = Quaternion.identity;
                        transform.localScale = new Vector3(1, 1, 1);
                    }
                    else
                    {
                        Debug.LogError("already disabled 2");
                    }
				}
				else
				{
					GameUtil.AssignChildParent(VisualEffects[i].TheVisual, RootManager.Singleton.TheEffects);
				}
			}
			
			// The object is activated before StartCoroutine, because Unity cannot start coroutines
			// on an inactive GameObject.
			if(!this.gameObject.activeSelf)
			    this.gameObject.SetActive(true);
			
			StartCoroutine(PlayEffects(VisualEffects[i], playSpeed));
		}
	}
    	
	IEnumerator PlayEffects(EffectData effect, float playSpeed = 1)
	{
		// The delay is scaled by speed: StartTime 0.6 at playSpeed 2 waits 0.3 seconds. A
		// playSpeed of 0 gives an infinite delay, so the visual never appears.
		float time = effect.StartTime/playSpeed;
		// Always waits at least one frame, even when StartTime is 0.
		yield return null;
		while(time > 0)
		{
			time -= Time.deltaTime; 
			yield return null;
		}
		
		if(VisualEffectManager.Singleton != null)
		{
			VisualEffectManager.Singleton.EnableEffect(effect.TheVisual, true);
		}
		_hasPlayedVisuals = true;
		
		ChangeEffectPlaybackSpeed(effect.TheVisual, playSpeed);
		
		TryRecycle();
	}
	
	/// <summary>
	/// Maps the four listed clip names to trigger names and returns any other name unchanged.
	/// </summary>
	string GetAnimationTrigger(string AnimationName)
	{
		switch(AnimationName)
		{
			case "Atk_A":
			return "AttackA";
			
			case "Atk_B":
			return "AttackB";
			
			case "Atk_C":
			return "AttackC";
			
			case "Shoot":
			return "FireA";
			
			default:
			return AnimationName;
		}
	}
	
	public void CleanUp()
	{
		_canDestroy = true;
		TryRecycle();
	}


    /// <summary>
    /// Only marks the player as ready for removal; recycling still waits until a visual has played.
    /// </summary>
    internal void ForceRecycle()
    {
        CleanUp();
    }

	/// <summary>
	/// Sets world positions without re-parenting the visuals and always plays at speed 1.
	/// </summary>
	internal void PlayToPosition(Vector3 position)
	{
		if(!this.gameObject.activeSelf)
		    this.gameObject.SetActive(true);
		
		for(int i = 0; i < VisualEffects.Length; i++)
		{
			VisualEffects[i].TheVisual.transform.position = position;
			StartCoroutine(PlayEffects(VisualEffects[i]));
		}
	}
	
	public static void ChangeEffectPlaybackSpeed(GameObject effectPrefab, float playSpeed)
	{
		// The true argument includes inactive children, so visuals that are still hidden also get
		// the new speed.
		ParticleSystem[] pss = effectPrefab.GetComponentsInChildren<ParticleSystem>(true);
		for (int i = 0; i < pss.Length; i++)
		{
			pss[i].playbackSpeed = playSpeed;
		}
	}
	
	public static void ChangeEffectPlayerPlaySpeed(GameObject effectPlayerPrefab, float playSpeed)
	{
		EffectPlayer ep = effectPlayerPrefab.GetComponent<EffectPlayer>();
		if( ep != null )
		{
			for(int i = 0; i < ep.VisualEffects.Length; i++)
			{
				ChangeEffectPlaybackSpeed(ep.VisualEffects[i].TheVisual, playSpeed);
			}
		}
	}
}
