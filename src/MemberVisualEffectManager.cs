/*
 * Per-unit component that keeps one state effect playing, matched to the unit's current EffectEnum
 * state, along with hit effects and the skill effect players tied to the unit. PlayEffect stops
 * the previous state effect through CleanUp and picks the prefab for the new state. It computes a
 * playback speed, using attack speed for attacks and a movement-based ratio for running. The
 * prefab is then played on this unit toward _target through EffectPlayerManager. Changing
 * CurrentMoveSpeed adjusts a running effect while it plays. ClearEffectOnDeath stops the state
 * effect and forces every registered skill player to recycle.
 */
using UnityEngine;
using System.Collections.Generic;

public class MemberVisualEffectManager : MonoBehaviour
{
    /// <summary>
    /// Players join through AddSkilledEffectPlayer and leave through RemoveEffectPlayer, which
    /// EffectPlayer calls when it recycles.
    /// </summary>
    private List<EffectPlayer> SkilledEffectPlayers = new List<EffectPlayer>();
    public GameObject AttackAEffects;
    public GameObject AttackBEffects;
    public GameObject AttackCEffects;
    public GameObject BattleStaticEffects;
    public GameObject DeathEffects;
    public GameObject IdleEffects;
    public GameObject KnockDownAEffects;
    public GameObject KnockDownBEffects;
    public GameObject KnockDownCEffects;
    public GameObject RunEffects;
    public GameObject StaticEffects;
    public GameObject StunEffects;
    
    public GameObject AttackAHitEffects;
    public GameObject AttackBHitEffects;
    public GameObject AttackCHitEffects;
    
    private GameObject _target;
    private GameObject _currentPlayingEffect;
    private GameObject _currentHitEffect;
    /// <summary>
    /// Starts at default(EffectEnum), so a first PlayEffect with that value returns early without
    /// playing anything.
    /// </summary>
    EffectEnum _currentEffectEnum;
    private float _currentMoveSpeed;
    GameObject _previousHitEffect;
    
    /// <summary>
    /// Acts only on an actual change. During Run, the new speed is applied at once to the playing
    /// effect's particles.
    /// </summary>
    public float CurrentMoveSpeed
    {
        private get
        {
            return _currentMoveSpeed;
        }
        set
        {
            if(_currentMoveSpeed != value)
            {
                _currentMoveSpeed = value;
                if(_currentEffectEnum == EffectEnum.Run)
                {
                    if(_currentPlayingEffect != null)
                    {
                        EffectPlayer.ChangeEffectPlayerPlaySpeed(_currentPlayingEffect, GetRunPlaySpeed());
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// The getters are private, so these values are written from outside but only read inside this
    /// class.
    /// </summary>
    public float CurrentScaling { private get; set; }
    public float CurrentAttSpeed { private get; set; }
    public float AnimationMoveSpeed { private get; set; }
    
    // Use this for initialization
    public void Awake()
    {
        MemberAnimationData madata = this.gameObject.GetComponent<MemberAnimationData>();
        if(madata != null)
        {
            AnimationMoveSpeed = madata.AnimationMoveSpeed;            
        }
        else 
        {
            // Falls back to 4 when the unit has no MemberAnimationData.
            AnimationMoveSpeed = 4;
        }
        // _currentMoveSpeed starts at 0, so assigning 1 here counts as a change and goes through
        // the setter.
        CurrentMoveSpeed = 1;
        CurrentScaling = 1;
        CurrentAttSpeed = 1;
    }

    public void SetTarget(GameObject target)
    {
        _target = target;
    }

    public void ClearEffectOnDeath()
    {
        StopEffect(_currentPlayingEffect);
        _currentPlayingEffect = null;

        // Iterates backwards because a recycle can call RemoveEffectPlayer and shrink the list
        // during the loop.
        for (int i = SkilledEffectPlayers.Count - 1; i >=0; i--)
        {
            SkilledEffectPlayers[i].ForceRecycle();
        }
    }
    
    public void PlayEffect(EffectEnum ee)
    {
        // Asking for the current state again is ignored, so an ongoing effect is not restarted.
        if (_currentEffectEnum == ee)
        {
            return;
        }
        
        StopEffect( _currentPlayingEffect );
        _currentPlayingEffect = null;
        GameObject pefab = null;
        float playBackSpeed = 1;
        
        switch(ee)
        {
            case EffectEnum.AttackA:
                pefab = AttackAEffects;
                // Attack speed is used only when it is positive; otherwise attacks play at speed
                // 1.
                if (CurrentAttSpeed > 0)
                {
                    playBackSpeed = CurrentAttSpeed;
                }
                break;
            case EffectEnum.AttackB:
                pefab = AttackBEffects;
                if (CurrentAttSpeed > 0)
                {
                    playBackSpeed = CurrentAttSpeed;
                }
                break;
            case EffectEnum.AttackC:
                pefab = AttackCEffects;
                if (CurrentAttSpeed > 0)
                {
                    playBackSpeed = CurrentAttSpeed;
                }
                break;
            case EffectEnum.BattleStatic:
                pefab = BattleStaticEffects;
                break;
            case EffectEnum.Death:
                pefab = DeathEffects;
                break;
            case EffectEnum.Idle:
                pefab = IdleEffects;
                break;
            case EffectEnum.KnockDownA:
                pefab = KnockDownAEffects;
                break;
            case EffectEnum.KnockDownB:
                pefab = KnockDownBEffects;
                break;
            case EffectEnum.KnockDownC:
                pefab = KnockDownCEffects;
                break;
            case EffectEnum.Run:
                pefab = RunEffects;
                // Taken from GetRunPlaySpeed, which CurrentMoveSpeed also uses when the move speed
                // changes.
                playBackSpeed = GetRunPlaySpeed();
                break;
            case EffectEnum.Static:
                pefab = StaticEffects;
                break;
            case EffectEnum.Stun:
                pefab = StunEffects;
                break;
            default:
                Debug.LogError("FIXME EFFECT!!");
                break;
        }
        
        // The current enum changes even when the state has no prefab, since the old effect was
        // stopped above.
        _currentEffectEnum = ee;
        if(pefab != null)
        {
            // This unit serves as the avatar for bone lookups, and _target receives the
            // target-avatar visuals.
            EffectPlayer ep = EffectPlayerManager.Singleton.PlayEffectToTarget(pefab, this.gameObject, _target, playBackSpeed);
			if(ep != null)
			{
				_currentPlayingEffect =  ep.gameObject;
			}
        }
    }
    
    public void StopEffect(GameObject effect)
    {
        if(effect == null) 
        {
             return;
        }
        
        EffectPlayer ep = effect.GetComponent(typeof(EffectPlayer)) as EffectPlayer;
        
        if(ep != null)
        {
            ep.CleanUp();
        }
    }
    
    public void PlayHitEffect( GameObject hitEffect, Vector3 position, Quaternion rotation )
    {
        if(hitEffect != null)
        {
            // Only one hit effect is kept alive: the new one is shown first, then the one shown
            // before it is recycled. If no effect is obtained, the method returns before that
            // recycle.
            _previousHitEffect = _currentHitEffect;
            _currentHitEffect = VisualEffectManager.Singleton.GetVisualEffect(hitEffect);
            if(_currentHitEffect == null) { return; }
            GameUtil.AssignChildParent(_currentHitEffect, RootManager.Singleton.TheEffects);
            _currentHitEffect.transform.position = position;
            _currentHitEffect.transform.rotation = rotation;
            VisualEffectManager.Singleton.EnableEffect(_currentHitEffect, true);
            if(_previousHitEffect != null)
            {
                VisualEffectManager.Singleton.RecycleEffect(_previousHitEffect);
            }
        }
    }
    
    /// <summary>
    /// Example: move speed 8, AnimationMoveSpeed 4 and scaling 2 give 8 / 4 / 2 = 1, so the run
    /// effect plays at normal speed.
    /// </summary>
    private float GetRunPlaySpeed()
    {
        return CurrentMoveSpeed/AnimationMoveSpeed/CurrentScaling;
    }

	internal void AddSkilledEffectPlayer(EffectPlayer ep)
	{
		SkilledEffectPlayers.Add(ep);
		// The back-reference lets the player remove itself from SkilledEffectPlayers when it
		// recycles.
		ep.unitEffectManager = this;
	}

	internal void RemoveEffectPlayer(EffectPlayer ep)
	{
		SkilledEffectPlayers.Remove(ep);
	}
}
