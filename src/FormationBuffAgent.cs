/*
 * Holds every buff on one formation and turns them into the stat totals, state mask and flags that
 * the formation configurator reads. OnNewBuff admits a buff: it rejects hostile ones while immune,
 * refreshes a non-stackable duplicate, and otherwise gives the buff a free SkilledProperty slot
 * and applies it. Update ticks overtime buffs, counts durations down, and either removes an
 * expired buff or parks it until its extra expire condition is met, then rebuilds whatever the
 * dirty flags mark. Set methods only turn flags on; the Verify and ReCompute methods rebuild them
 * from the live list after removals.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FormationBuffAgent
{
	/// <summary>
	/// This is subtracted from MoveSpeedRatio while the formation crosses a river, so a base ratio
	/// of 1 becomes 0.5.
	/// </summary>
	private const float RIVERCROSSING_MOVSPD_MULTIPLIER = 0.5f;
	private const float DIFFICULT_OTMOR_BONUS = 0.2f;
	/// <summary>
	/// Multiplies outgoing damage against static formations while Raze is active; see
	/// GetDamageMultiplier.
	/// </summary>
	public const float RAZE_DMG_MULTIPLIER = 6f;
	public event DamageEvent OnDealingDamage;
	public event DamageEvent OnBeingDamaged;
	public event FormationStatusEvent OnOutOfCombat;
	public event FormationStatusEvent OnEnterCombat;
	public event FormationStatusEvent OnUnitDeath;
	public event FormationStatusEvent OnUnitMove;
	public event FormationStatusEvent OnUnitStopMoving;
	public event FormationStatusEvent OnBeingMeleeEngaged;
	public event FormationStatusEvent OnMeleeEngaging;
	public event FormationStatusEvent OnDisengaged;

	/// <summary>
	/// The list of active buffs; every recompute, verify and multiplier method scans it.
	/// </summary>
	private List<Buff> _buffObjects = new List<Buff>();
    /// <summary>
    /// Slots handed to buffs. A slot whose skill id is 0 counts as free.
    /// </summary>
    private List<SkilledProperty> _skilledPs = new List<SkilledProperty>();

    /// <summary>
    /// Buffs whose duration has run out but whose AdditionalExpireCondition is not yet met. They
    /// also stay in _buffObjects, and stay active, until the condition removes them.
    /// </summary>
    private List<Buff> _buffAwaitingExpireConditions = new List<Buff> ();

    public FormationBuffAgent(FormationPropertyConfigurator formationPropertyConfigurator)
    {
	   	// InitStatBuffValues reads _inRiverCrossing, which is still false here, so the totals
	   	// start neutral.
	   	InitStatBuffValues();
	   	InitStateMask();

        LifeStealRatio = 0;
        RetributionRatio = 0;
        _isEthereal = false;
        _isMeleeResist = false;
        _hasFear = false;
        _hasRaze = false;
        _hasInvulnerable = false;
        _hasStealth = false;
        _hasTrueSight = false;
        _canCounterAll = false;
        _cannotBeCountered = false;
        _cannotAmbush = false;
        _isBlockingHostileDurational = false;
        _isBlockingHostileEffects = false;
        _cannotHeal = false;
		_totalMoraleIncrement = 0;
		_totalHealthIncrement = 0;
		_totalHealthPercentIncrement = 0;
		_hasTriggeredOOC = false;
        HasTriggeredMoving = false;
        dodgeChance = 0;
        HasDivineShield = false;
        _formationConfig = formationPropertyConfigurator;
    }

	/// <summary>
	/// Gain totals are additive and start at 0. Ratio totals start at 1, and buffs add signed
	/// deltas to them, so two +0.25 ratio buffs give 1.5.
	/// </summary>
	public float AttackDamageGain		 	{ get; private set; }
	public float AttackDamageRatio		 	{ get; private set; }
	public float AttackBonusPerPMH		 	{ get; private set; }
	public float AttackSpeedRatio			{ get; private set; }
	public float AttackSpeedPerPMH			{ get; private set; }
	public float HealthGain					{ get; private set; }
	public float HealthRatio				{ get; private set; }
	public float MoveSpeedGain		 		{ get; private set; }
	public float MoveSpeedRatio		 		{ get; private set; }
	public float LifeStealRatio			 	{ get; private set; }
	public float RetributionRatio		 	{ get; private set; }
	public float MoralePenaltyRatio      	{ get; private set; }
	public float VisionRangeRatio        	{ get; private set; }
	public int   SizeCostGain			 	{ get; private set; }
	/// <summary>
	/// A bit set of State flags, rebuilt from StateBuffs by RecomputeStateMask.
	/// </summary>
	public byte  StateMask				 	{ get; private set; }
	/// <summary>
	/// Setting either flag requests a rebuild. Update performs the rebuild and clears the flag, so
	/// the change lands on the next Update.
	/// </summary>
	public bool IsStatsDirty;
	public bool IsStateDirty;

	private bool _isEthereal;
	private bool _isMeleeResist;
	private bool _hasFear;
	private bool _hasRaze;
	private bool _isBlockingHostileDurational;
	private bool _isBlockingHostileEffects;
	private bool _hasInvulnerable;
	private bool _hasStealth;
	private bool _hasTrueSight;
    private bool _canCounterAll;
	private bool _cannotAmbush;
    private bool _cannotBeCountered;
    private bool _cannotHeal;

	/// <summary>
	/// The highest dodge chance among active buffs. SetDodge only raises it; ReComputeDodge
	/// rebuilds it.
	/// </summary>
	int dodgeChance;

	public bool HasDivineShield;

	private FormationPropertyConfigurator _formationConfig;
    public FormationPropertyConfigurator TheFormationConfig { get { return _formationConfig; } }

    private float _totalMoraleIncrement;
	private float _totalHealthIncrement;
	private float _totalHealthPercentIncrement;

    private bool _hasTriggeredOOC;
    public bool HasTriggeredMoving;

    private bool _inRiverCrossing;
	public bool InRiverCrossing {
		set {
			// Only a real change touches MoveSpeedRatio, so setting the same value twice cannot
			// apply the penalty twice. The stats are pushed right away instead of waiting for a
			// dirty flag.
			if (_inRiverCrossing != value) {
				_inRiverCrossing = value;
				if (_inRiverCrossing) {
					MoveSpeedRatio -= RIVERCROSSING_MOVSPD_MULTIPLIER;
				} else {
					MoveSpeedRatio += RIVERCROSSING_MOVSPD_MULTIPLIER;
				}
				NotifyStatsUpdate();
			}
		}
	}

	public bool InShelter;
	
	private bool _inDifficultTerrain;
	public bool InDifficultTerrain {
		get { return _inDifficultTerrain; }
		set {
			// Only the flag is recorded; nothing in this class adjusts stats from it.
			if (_inDifficultTerrain != value) {
				_inDifficultTerrain = value;
			}
		}
	}
	
	public void OnNewBuff(Buff eb)
	{
		// While immune, a hostile buff gets Spell_Immune feedback and is never added.
		if (_isBlockingHostileDurational && eb.TheEffect.IsHostileEffect())
		{
			_formationConfig.SetFormationFeedback(FormationFeedbackEnum.Spell_Immune);
			return;
		}
		
		for (var i=0; i<_buffObjects.Count; ++i)
		{
			Buff buff = _buffObjects[i];
			// A non-stackable duplicate (same effect, skill and source) only has its remaining
			// time replaced by the new buff's duration. Stackable buffs fall through and are added
			// as separate entries.
			if (buff.TheEffect == eb.TheEffect && buff.SkillID == eb.SkillID && buff.SourceNetId == eb.SourceNetId && !buff.Stackable)
			{
				buff.Duration = eb.Duration;
				return;
			}
		}
			
		// The slot is null when every slot is taken; AssignSkillP then skips the write.
		// TheBuffAgent is set before ApplyBuff because subclasses reach the formation through it.
		SkilledProperty freeSP = GetFreeSkilledProperty();
		eb.AssignSkillP (freeSP);
		_buffObjects.Add (eb);
        eb.TheBuffAgent = this;
		eb.ApplyBuff ();
	}

	public void NotifyStatsUpdate ()
	{
        _formationConfig.UpdateAllStatsFromBuff();
	}

	public void NotifyStateUpdate ()
	{
		_formationConfig.UpdateStateMaskFromBuff();
	}

	private void RecomputeBuffTotal()
	{
		// The totals are reset, and ApplyBuff runs again on each StatBuff still in the list, so
		// only live buffs contribute.
		InitStatBuffValues();

		for (int i = 0; i < _buffObjects.Count; ++i)
		{
			Buff buff = _buffObjects[i];
			if (buff is StatBuff)
			{
                buff.ApplyBuff();
			}
		}
        NotifyStatsUpdate();
	}

	private void RecomputeStateMask()
	{
        // The mask is cleared and rebuilt from the StateBuffs still present, so bits from removed
        // buffs drop out.
        InitStateMask();

        for (int i = 0; i < _buffObjects.Count; ++i)
        {
            Buff buff = _buffObjects[i];
			if (buff is StateBuff)
			{
                buff.ApplyBuff();
			}
		}

        NotifyStateUpdate();
	}

	public void Update()
	{
		ProcessOvertime();
		// The list is walked backwards so that RemoveAt(i) does not skip the next buff.
		for (int i = _buffObjects.Count - 1; i >= 0; --i)
		{
			Buff buff = _buffObjects[i];
			// A parked buff keeps counting below zero, so it is re-checked every frame. The
			// Contains guard keeps it in the waiting list only once.
			buff.Duration -= Time.deltaTime;
			if (buff.Duration <= 0)
			{
				Debug.Log("Buff duration = " + buff.Duration);

				ExpireCondition expireCond = buff.TheEffect.AdditionalExpireCondition;
				// A buff leaves on expiry only if it has no extra condition or its condition is
				// already met, for example MoraleRecovered with morale at 100 or more.
				if (expireCond == ExpireCondition.NONE ||
				   (expireCond == ExpireCondition.MoraleRecovered && TheFormationConfig.GetMorale() >= 100) ||
				   (expireCond == ExpireCondition.FormationMove && HasTriggeredMoving))
				{
					_buffObjects.RemoveAt(i);
					buff.RemoveBuff();
				}
				else
				{
					if (!_buffAwaitingExpireConditions.Contains(buff))
					    _buffAwaitingExpireConditions.Add(buff);
				}
			}
		}

		// The state mask is rebuilt before the stats, and both run after expiry, so removals made
		// this frame are reflected.
		if (IsStateDirty)
		{
			RecomputeStateMask ();
			IsStateDirty = false;
		}
		
		if (IsStatsDirty)
		{
			RecomputeBuffTotal();
			IsStatsDirty = false;
		}
	}

	public void RemoveBuffOnMoraleRecovered()
	{
		// Walks backwards so RemoveAt(i) leaves earlier indices valid; each buff leaves both the
		// waiting list and _buffObjects.
		for (int i = _buffAwaitingExpireConditions.Count - 1; i >= 0; --i)
		{
			ExpireCondition expireCond = _buffAwaitingExpireConditions[i].TheEffect.AdditionalExpireCondition;
			if (expireCond == ExpireCondition.MoraleRecovered)
			{
				Buff buff = _buffAwaitingExpireConditions[i];
				_buffAwaitingExpireConditions.RemoveAt(i);
				_buffObjects.Remove(buff);
				buff.RemoveBuff();
			}
		}
	}

	public void RemoveBuffOnMovement()
	{
        // Works the same way as RemoveBuffOnMoraleRecovered, but for FormationMove;
        // HandleOnUnitMove calls it.
        for (int i = _buffAwaitingExpireConditions.Count - 1; i >= 0; --i)
        {
			ExpireCondition expireCond = _buffAwaitingExpireConditions[i].TheEffect.AdditionalExpireCondition;
            if (expireCond == ExpireCondition.FormationMove)
            {
				Buff buff = _buffAwaitingExpireConditions[i];
				_buffAwaitingExpireConditions.RemoveAt(i);
				_buffObjects.Remove(buff);
                buff.RemoveBuff();
            }
        }
	}
	
	private void ProcessOvertime()
	{
		for (int i = 0; i < _buffObjects.Count; ++i)
		{
			Buff buff = _buffObjects[i];
			Buff_Overtime ob = buff as Buff_Overtime;
			if (ob == null) continue;
			// Leftover time carries over because Period is added rather than reset. With Period 1
			// and a tick reached at -0.1, the next tick is due in 0.9. At most one tick fires per
			// frame.
			ob.TimeToNextTick -= Time.deltaTime;
			if (ob.TimeToNextTick <= 0)
			{
                ob.ProcessTick();
                ob.TimeToNextTick += ob.Period;
			}
		}
	}

	private void InitStatBuffValues ()
	{
		AttackDamageGain    = 0;
		AttackDamageRatio   = 1;
		AttackBonusPerPMH   = 0;
		AttackSpeedRatio	= 1;
		AttackSpeedPerPMH	= 0;
		HealthGain			= 0;
		HealthRatio		    = 1;
		MoveSpeedGain		= 0;
		MoveSpeedRatio	    = 1;
		MoralePenaltyRatio  = 1;
		VisionRangeRatio    = 1;
		SizeCostGain        = 0;
        // The river penalty is applied again because resetting MoveSpeedRatio to 1 would otherwise
        // drop it while the formation is still crossing.
        if (_inRiverCrossing)
        {
            MoveSpeedRatio -= RIVERCROSSING_MOVSPD_MULTIPLIER;
        }
    }

	private void InitStateMask()
	{
		StateMask = 0;
	}

	public void ApplyAttackMod (float attackGain)
	{
		// Each Apply method adds a signed delta to a running total. InitStatBuffValues resets the
		// totals, so the deltas have to be reapplied on every rebuild.
		AttackDamageGain += attackGain;
	}

	public void ApplyAttackRatioMod (float attackRatio)
	{
		AttackDamageRatio += attackRatio;
	}

	public void ApplyAttackBonusPerPMHMod (float attackRatio)
    {
        AttackBonusPerPMH += attackRatio;
    }

    public void ApplyMovSpeedRatioMod(float speedMod)
    {
        MoveSpeedRatio += speedMod;
    }

	public void ApplyMoralePenaltyRatioMod(float moraleRatio)
	{
		MoralePenaltyRatio += moraleRatio;
	}

	public void ApplyVisionRangeRatioMod(float visionRangeRatio)
	{
		VisionRangeRatio += visionRangeRatio;
	}

	public void ApplySizeCostMod (int sizeCostMod)
	{
		SizeCostGain += sizeCostMod;
	}

	public void ApplyMovSpeedMod(float speedMod)
	{
		MoveSpeedGain += speedMod;
	}

	public void ApplyHealthMod (float health)
	{
		HealthGain += health;
	}
	
	public void ApplyHealthRatioMod (float healthRatio)
	{
		HealthRatio += healthRatio;
		// Adds nothing; this only resends the current over-time health totals through SetOTHealth
		// after the ratio changes.
		UpdateHealthOTIncrement (0f, 0f);
	}
	
	public void ApplyAttSpeedRatioMod (float speedMod)
	{
		AttackSpeedRatio += speedMod;
	}

    public void ApplyAttSpeedPerPMHMod(float speedMod)
    {
        AttackSpeedPerPMH += speedMod;
    }

    public void SetConfused ()
    {
        // OR sets this bit and leaves the others alone; only InitStateMask clears bits.
        StateMask |= (int)State.Confused;
    }

    public void SetTrapped ()
    {
        StateMask |= (int)State.Trapped;
    }

    public void SetDisarm ()
    {
        StateMask |= (int)State.Disarmed;
    }

	internal void AddSkilledProperty (SkilledProperty c)
	{
		_skilledPs.Add (c);
	}

	private SkilledProperty GetFreeSkilledProperty ()
	{
		// The first slot with skill id 0 is returned, or null when none is free.
		for (int i = 0; i < _skilledPs.Count; ++i)
		{
			if (_skilledPs [i].mSkillId.Data == 0)
				return _skilledPs [i];
		}
		return null;
	}

	public void OnSkilledProperty (NetProperty np)
	{
		GameObject effectMarker = _formationConfig.EffectMarker;
		// Visuals are shown only when the configurator has an effect marker; otherwise the
		// property change is ignored here.
		if (effectMarker != null)
		{
			SkilledProperty sp = np as SkilledProperty;
			Debug.Log ("Client On Skilled Property " + sp.mSkillId.Data + " " + sp.mEffectMask.Data);
			CardHandTray.Singleton.DisplaySkilledVisualEffect (effectMarker, sp, this);
		}
	}

	public void RemoveBuffFromSource(int sourceID, int skillID, SkillEffect se)
	{
		// The backwards walk keeps indices valid. Every match is removed, stackable copies
		// included, and each one also leaves the waiting list.
		for (int i = _buffObjects.Count - 1; i >= 0; --i)
		{
			Buff buff = _buffObjects[i];
			if (buff.SourceNetId == sourceID && buff.SkillID == skillID && buff.TheEffect == se)
			{
				_buffAwaitingExpireConditions.Remove(buff);
				_buffObjects.RemoveAt(i);
				buff.RemoveBuff();
				continue;
			}
		}
	}

	public void ModifyLifeStealRatio(float value)
	{
		LifeStealRatio += value;
	}

	public void UpdateHealthOTIncrement(float healthIncrement, float healthPercentIncrement)
	{
		// These totals are running sums, so +5 then -5 returns to 0. The full totals, not the
		// deltas, are sent to the configurator.
		_totalHealthIncrement += healthIncrement;
		_totalHealthPercentIncrement += healthPercentIncrement;
		_formationConfig.SetOTHealth(_totalHealthIncrement, _totalHealthPercentIncrement);
	}
	
	public void UpdateMoraleOTIncrement(float value)
	{
		_totalMoraleIncrement += value;
		_formationConfig.SetOTMorale(_totalMoraleIncrement);
	}

    public void SetEthereal()
    {
        _isEthereal = true;
    }

    public void SetDodge(int chance)
    {
        // Keeps the maximum rather than a sum: chances of 20 then 15 leave 20.
        if (chance > dodgeChance)
            dodgeChance = chance;
    }

    public void SetMeleeResist()
    {
        _isMeleeResist = true;
    }

    public void SetRetributionRatio(float ratio)
    {
        // Retribution keeps the largest ratio, the same way dodge does.
        if (RetributionRatio < ratio)
            RetributionRatio = ratio;
    }

    public void SetFear()
    {
        _hasFear = true;
    }

    public void SetCannotHeal()
    {
        _cannotHeal = true;
    }

    public void SetRaze()
    {
        _hasRaze = true;
    }

    public void SetStealth()
    {
        _hasStealth = true;
        // Unlike most flags, stealth is pushed to the configurator right away.
        TheFormationConfig.SetStealth(true);
    }

    public void SetTrueSight()
    {
        _hasTrueSight = true;
        TheFormationConfig.SetTrueSight(true);
    }

    public void SetCannotBeCountered()
    {
        _cannotBeCountered = true;
    }

    public void SetCanCounterAll()
    {
        _canCounterAll = true;
    }

	public void SetCannotAmbush()
	{
		_cannotAmbush = true;
	}

	public void VerifyCannotAmbush()
	{
		// Set methods never clear their flags, so after a removal each Verify call rebuilds its
		// flag from the buffs still present.
		VerifyBuffTypeExist (typeof(Buff_DenyAmbush), ref _cannotAmbush);
	}

    public void VerifyEthereal()
    {
        VerifyBuffTypeExist(typeof(Buff_Ethereal), ref _isEthereal);
    }

    public void VerifyMeleeResist()
    {
        VerifyBuffTypeExist(typeof(Buff_MeleeResist), ref _isMeleeResist);
    }

    public void VerifyFear()
    {
        VerifyBuffTypeExist(typeof(Buff_Fear), ref _hasFear);
    }

    public void VerifyCannotHeal()
    {
        VerifyBuffTypeExist(typeof(Buff_CannotHeal), ref _cannotHeal);
    }

    public void VerifyRaze()
    {
        VerifyBuffTypeExist(typeof(Buff_Raze), ref _hasRaze);
    }

    public void VerifyInvulnerable()
    {
        VerifyBuffTypeExist(typeof(Buff_Invulnerable), ref _hasInvulnerable);
    }

    public void VerifyStealth()
    {
        VerifyBuffTypeExist(typeof(Buff_Stealth), ref _hasStealth);
        TheFormationConfig.SetStealth(_hasStealth);
    }

    public void VerifyTrueSight()
    {
        VerifyBuffTypeExist(typeof(Buff_Stealth), ref _hasTrueSight);
        TheFormationConfig.SetTrueSight(_hasTrueSight);
    }

    public void VerifyCanCounterAll()
    {
        VerifyBuffTypeExist(typeof(Buff_CanCounterAll), ref _canCounterAll);
    }

    public void VerifyCannotBeCountered()
    {
        VerifyBuffTypeExist(typeof(Buff_CannotBeCountered), ref _cannotBeCountered);
    }

    private void VerifyBuffTypeExist(System.Type buffType, ref bool flagForType)
    {
		// The type must match exactly, so subclasses of buffType do not count.
		flagForType = false;
		for (int i = 0; i < _buffObjects.Count; ++i)
		{
			Buff buff = _buffObjects[i];
			if (buff.GetType() == buffType)
			{
				flagForType = true;
				break;
			}
		}
    }

	public void VerifyRevealSource (int sourceNetID)
	{
		// The reveal source is dropped only when no Buff_Revealed from that source is left, so
		// overlapping reveals from one source keep it in place.
		bool canRemoveRevealedSource = true;
		for (int i = 0; i < _buffObjects.Count; ++i)
		{
			Buff_Revealed buff = _buffObjects[i] as Buff_Revealed;
			if (buff != null && buff.SourceNetId == sourceNetID)
			{
				canRemoveRevealedSource = false;
				break;
            }
        }
		if (canRemoveRevealedSource)
		{
			GetFormation().RemoveRevealSource (sourceNetID);
		}
	}

    public void ReComputeRetributionRatio()
    {
        // Rebuilt as the maximum Ratio over the Buff_Retribution buffs, or 0 when none remain.
        RetributionRatio = 0;
        for (int i = 0; i < _buffObjects.Count; ++i)
        {
            Buff_Retribution buff = _buffObjects[i] as Buff_Retribution;
            if (buff != null && buff.Ratio > RetributionRatio)
                RetributionRatio = buff.Ratio;
        }
    }

	public Formation GetFormation()
	{
		return _formationConfig.TheFormation;
	}

	public void OnDamageDealtTo (Formation targetFormation, AttackType attackType)
	{
		if (OnDealingDamage != null)
		{
			OnDealingDamage(targetFormation, attackType);
		}
	}
	
	public void OnBeingDamagedBy (Formation attacker, AttackType attackType)
	{
		// Null attackers are filtered out, so subscribers always receive a formation.
		if (OnBeingDamaged != null && attacker != null)
		{
			OnBeingDamaged(attacker, attackType);
		}
	}
	
	public void OnMeleeEngaged (Formation otherFormation, MeleeEngageRoles myRole)
	{
		// A role other than Assaulter or Defender raises no event.
		if (myRole == MeleeEngageRoles.Assaulter)
		{
			if (OnMeleeEngaging != null)
			{
				OnMeleeEngaging(otherFormation);
			}
		}
		else if (myRole == MeleeEngageRoles.Defender)
		{
			if (OnBeingMeleeEngaged != null)
			{
				OnBeingMeleeEngaged(otherFormation);
			}
		}
	}

	public void OnMeleeDisengaged (Formation otherFormation)
	{
		if (OnDisengaged != null)
		{
			OnDisengaged (otherFormation);
		}
	}

    public bool IsEthereal()
    {
        return _isEthereal;
    }

	public int GetDodge()
	{
		return dodgeChance;
	}

    public bool IsBlockingHostileEffects()
    {
        return _isBlockingHostileEffects;
    }

    public bool IsMeleeResist()
    {
        return _isMeleeResist;
    }

    public bool HasFear()
    {
        return _hasFear;
    }

    public bool CanHeal()
    {
        return !_cannotHeal;
    }
    public bool HasRaze()
    {
        return _hasRaze;
    }

    public bool HasInvulnerable()
    {
        return _hasInvulnerable;
    }

	public void CleanseHostile ()
	{
		for (int i = _buffObjects.Count - 1; i >= 0; --i)
		{
			Buff buff = _buffObjects[i];
			if (buff.TheEffect.IsHostileEffect())
			{
				// Hostile buffs leave the waiting list as well as _buffObjects before RemoveBuff
				// runs.
				if (_buffAwaitingExpireConditions.Contains (_buffObjects [i]))
				{
					_buffAwaitingExpireConditions.Remove (_buffObjects [i]);
				}
				_buffObjects.RemoveAt (i);
				buff.RemoveBuff ();
			}
		}
	}


	public void BlockNewHostile ()
	{
		// The block flags are set here and cleared only by the matching Verify call.
		_isBlockingHostileDurational = true;
	}

	public void BlockAllEffects ()
	{
		_isBlockingHostileEffects = true;
	}

	public void SetInvulnerable ()
	{
		_hasInvulnerable = true;
	}
	
	public void VerifyBlockHostile ()
	{
		VerifyBuffTypeExist (typeof(Buff_ImmuneDurational), ref _isBlockingHostileDurational);
	}
	
	public void VerifyBlockAllEffects ()
	{
		VerifyBuffTypeExist (typeof(Buff_ImmuneAllEffects), ref _isBlockingHostileEffects);
	}

    public float GetDamageMultiplier (Formation targetFormation)
    {
		float ret = 1.0f;
        for (var i = 0; i < _buffObjects.Count; ++i)
        {
            Buff_BonusDmg b = _buffObjects[i] as Buff_BonusDmg;
            if (b != null)
            {
				if (b.HasSatisfiedCondition(_formationConfig.TheFormation, targetFormation))
				{
					// The multipliers compound. Two 1.5 bonuses whose conditions hold give 2.25,
					// and Raze against a static target multiplies by 6 more, giving 13.5.
					ret *= b.DamageMultiplier;
				}
            }
        }
		if (HasRaze() && targetFormation.PConfig.IsStaticFormation)
		    ret *= RAZE_DMG_MULTIPLIER;

		return ret;
    }

    public float GetVulnerabilityMultiplier(Formation attacker, ElementEnum element)
    {
        float ret = 1.0f;
        for (var i = 0; i < _buffObjects.Count; ++i)
        {
            Buff_Vulnerability b = _buffObjects[i] as Buff_Vulnerability;
            if (b != null)
            {
                // The condition looks at the attacker and the element. Matches compound the same
                // way as in GetDamageMultiplier, but with no Raze term.
                if (b.HasSatisfiedCondition(attacker, element))
                {
                    ret *= b.DamageMultiplier;
                }
            }
        }
        return ret;
    }

	public bool HasStealth ()
	{
		return _hasStealth;
	}

	public bool HasScout ()
	{
		return _hasTrueSight;
	}

	public bool CanBeCountered ()
	{
		return !_cannotBeCountered;
	}

	public bool CanAmbush ()
    {
        return !_cannotAmbush;
    }

    public bool CanCounterAll ()
	{
		return _canCounterAll;
	}

	public void HandleOutOfCombat ()
	{
		// _hasTriggeredOOC pairs the out-of-combat and enter-combat events so each fires once per
		// transition. With no subscriber the flag does not change, so the first call made with a
		// subscriber still fires.
		if (OnOutOfCombat != null && !_hasTriggeredOOC)
		{
			OnOutOfCombat(_formationConfig.TheFormation);
			_hasTriggeredOOC = true;
		}
	}

	public void HandleEnterCombat ()
	{
		if (OnEnterCombat != null && _hasTriggeredOOC)
		{
			OnEnterCombat(_formationConfig.TheFormation);
			_hasTriggeredOOC = false;
		}
	}

	public void HandleOnUnitMove ()
	{
		// Fires only on the first move after stopping, and it also releases buffs parked on
		// FormationMove.
		if (!HasTriggeredMoving)
		{
			HasTriggeredMoving = true;
			if (OnUnitMove != null)
			{
				OnUnitMove(_formationConfig.TheFormation);
			}
			
			RemoveBuffOnMovement ();
        }
	}

    public void HandleOnUnitStopMoving()
    {
        if (HasTriggeredMoving)
        {
            HasTriggeredMoving = false;
            if (OnUnitStopMoving != null)
            {
                OnUnitStopMoving(_formationConfig.TheFormation);
            }
        }
    }

    public void HandleOnUnitDeath(Formation deadFormation)
    {
		// Runs as a coroutine on the configurator, so subscribers are told one frame later, and
		// only if this formation has not been eliminated by then.
		_formationConfig.StartCoroutine (ProcessOnUnitDeath (deadFormation));

    }

	IEnumerator ProcessOnUnitDeath(Formation deadFormation)
	{
		yield return null;
		if (!_formationConfig.TheFormation.IsEliminated() && OnUnitDeath != null)
		{
			OnUnitDeath(deadFormation);
		}
	}
	
	public void RemoveAllBuffs()
	{
		// Each buff is taken off the list before its RemoveBuff runs. The waiting list is then
		// cleared in one step.
		while(_buffObjects.Count > 0)
		{
            Buff buff = _buffObjects[0];
            _buffObjects.RemoveAt (0);
            buff.RemoveBuff ();
		}
        _buffAwaitingExpireConditions.Clear();
    }

    public void ReComputeDodge()
    {
        // Rebuilt as the highest TheDodgeChance among the Buff_Dodge buffs, or 0 when none remain.
        dodgeChance = 0;
        for (int i = 0; i < _buffObjects.Count; ++i)
        {
            Buff_Dodge buff = _buffObjects[i] as Buff_Dodge;
            if (buff != null && buff.TheDodgeChance > dodgeChance)
                dodgeChance = buff.TheDodgeChance;
        }
    }
}
