/*
 * Holds the live state of one combat formation on top of its GameObject and
 * FormationPropertyConfigurator: army membership, melee engagement, current target, the running
 * player task, reveal and stealth-obstructor sources, and taunt damage sinks. Network commands
 * cancel the current IPlayerTask and install a new one, which Update then ticks each frame.
 * Incoming damage passes through TakeCombatDamageFrom, which applies buff modifiers and then
 * either splits the damage among taunt sinks or deducts it from health, and may retarget
 * spawner-owned formations. Entering or leaving melee switches which Behavior Designer group is
 * enabled. RegisterWithArmy must run before any method that dereferences TheArmy.
 */
using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;



public class Formation
{
	/// <summary>
	/// Seconds after the last hostile action before IsOutOfCombat reports true.
	/// </summary>
	public const int OutOfCombatDuration = 10;
	/// <summary>
	/// Seconds after LastMovementStopTime before IsIdling can report true.
	/// </summary>
	public const int IdleDuration = 10;
	public float FormationRadius = 4f;

	public FormationCombatBehavior TheFormationCombatBehavior;
	
	/// <summary>
	/// Halves damage for ethereal targets hit outside their own engagement, and for Divine-trait
	/// targets hit with no attacker.
	/// </summary>
	const float _etherealDmgMod = 0.5f;
	/// <summary>
	/// Halves damage taken from the attacker that shares this formation's engagement when the buff
	/// agent reports melee resist.
	/// </summary>
	const float _meleeResistDmgMod = 0.5f;

	public GameObject gameObject;
	private FormationPropertyConfigurator _pConfig;
	
	//callback functions
	public event FormationStatusEvent OnBlockHostileEffect;
	public event FormationStatusEvent OnEnterCapturePoint;
	public event FormationStatusEvent OnExitCapturePoint;

	public IPlayerTask currentPlayerTask { get; set; }
	public IPlayerTask nextPlayerTask { get; set; }

	public Army TheArmy { get; set; }
	
	private NetInfo _netInfo = null;
	/// <summary>
	/// Reads the NetInfo component that the constructor fetches once from the GameObject.
	/// </summary>
	public int NetId { get { return _netInfo.NetId; } }

	public FormationPropertyConfigurator PConfig
	{
		get { return _pConfig; }
	}
	
	public bool IsDead = false;
	public bool IsMeleeEngaged = false;
    /// <summary>
    /// if the formation in the melee, this is the current engagement detail it involves in
    /// </summary>
	public MeleeEngagement TheEngagement = null;

	/// <summary>
	/// Refreshed by the constructor, TakeCombatDamageFrom and DealsDamage, and compared against
	/// Time.time by IsOutOfCombat.
	/// </summary>
	private float _lastHostileActionTime;
	public float LastMovementStopTime;
	/// <summary>
	/// Written by TakeCombatDamageFrom, UpdateTargetFormation and the move command, which clears
	/// it.
	/// </summary>
	public Formation targetFormation { get; private set; }
	public bool isMeleeTarget { get; set; }

	public ActorEnum TheActorType
	{
		get { return _pConfig.TheActorType; }
	}
	/// <summary>
	/// Waypoints for spawner AI. _wayPointUsed is the cursor into this array, and SetAggressiveAI
	/// resets it to 0.
	/// </summary>
	public Vector3[] PathToFollow = null;
	private int _wayPointUsed = 0;
	
	public ClientFormationControl TheClientController { get; set; }

	public FormationMemSpawner TheClientMemSpawner { get; set; }
	
	public ServerPathFinder TheServerPathfinder {get; set;}
	
	/// <summary>
	/// Reads supply from the configurator's supply property. Writing goes through UpdateSupply
	/// rather than setting the field directly.
	/// </summary>
	public int AssociatedSizeCost
	{
		get { return _pConfig.TheSupplyP.mSupply.Data; }
		set { _pConfig.UpdateSupply(value); }
	}

	public FormationSpawner TheSpawnerBelong { get; set; }
	
	public TerrainEffectHandler TheTerrainEffectHandler;
	public List<int> TallGrassTerrainID { get; set; }
	
	private Transform _transform;
	private Behavior[] _behaviors;

	public InstDeathConditionalEnum TheInstantDeathCondition = InstDeathConditionalEnum.NONE;
	
	/// <summary>
	/// Ids of the sources revealing this formation. AddRevealSource skips duplicates, so a single
	/// RemoveRevealSource call clears an id.
	/// </summary>
	private List<int> _revealSourceID;
	public bool IsRevealed
	{
		get 
		{
			if (_revealSourceID == null)
			{
				Debug.LogError("_revealSourceID null!?");
				return false;
			}
			return _revealSourceID.Count > 0; 
		}
	}
	
	/// <summary>
	/// Ids of the sources that block stealth. It follows the same add-once and remove-once rule as
	/// the reveal sources.
	/// </summary>
	private List<int> _stealthObstructorsID;
	
	public bool HasStealthObstructor
	{
		get 
		{
			if (_stealthObstructorsID == null)
			{
				Debug.LogError("_stealthObstructorsID null!?");
				return false;
			}
			return _stealthObstructorsID.Count > 0; 
		}
	}
	
	/// <summary>
	/// Caches components from the GameObject and registers with ClientManager on clients only. Both
	/// timestamps start at Time.time, so IsOutOfCombat and IsIdling stay false for their first 10
	/// seconds.
	/// </summary>
	public Formation (GameObject obj, FormationPropertyConfigurator pc)
	{
		gameObject = obj;
		_transform = obj.transform;
		_pConfig = pc;
		_netInfo = (NetInfo)gameObject.GetComponent(typeof(NetInfo));
		
		TheTerrainEffectHandler = gameObject.GetComponentInChildren<TerrainEffectHandler>();
		// Unity's bool conversion is false for a missing or destroyed component, so the
		// back-reference is set only when a handler exists.
		if (TheTerrainEffectHandler)
		{
			TheTerrainEffectHandler.TheFormation = this;
		}
		
		TheServerPathfinder = gameObject.GetComponent<ServerPathFinder>();

		if (GameUtil.IsClient())
		{
			TheClientController = (ClientFormationControl)gameObject.GetComponent(typeof(ClientFormationControl));
			TheClientMemSpawner = (FormationMemSpawner)gameObject.GetComponent(typeof(FormationMemSpawner));
			ClientManager.Singleton.AllClientFormations.Add(this);
		}

		_lastHostileActionTime = Time.time;
		LastMovementStopTime = Time.time;
		// Cached once here. EnableBehavior and DisableAllBehaviors act only on this array, so
		// Behavior components added later are not toggled by them.
		_behaviors = gameObject.GetComponents<Behavior>();
		_revealSourceID = new List<int>();
		_stealthObstructorsID = new List<int>();
		TallGrassTerrainID = new List<int>();
		// The field declaration leaves this null, so damage sinks can be registered or checked
		// only after construction.
		TauntDamageSinks = new List<SoulLinkEvent>();
	}
	
	/// <summary>
	/// Ticks the current player task. Nothing happens when no task is set.
	/// </summary>
	public void Update()
	{
		if (currentPlayerTask != null)
		{
			currentPlayerTask.Update();
		}
	}
	
	/// <summary>
	/// Removes this formation from the army lists before deactivating the GameObject.
	/// </summary>
	public void OnDeath()
	{
		DeRegisterFromArmy();
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Sets TheArmy, which RegisterUnitFormationWithArmy, DeRegisterFromArmy and the kill methods
	/// all dereference.
	/// </summary>
	internal void RegisterWithArmy(ArmyPropertyConfigurator ap)
	{
		TheArmy = ap.TheArmy;
		TheArmy.Formations.Add(this);
		ap.RegisterFormation(gameObject);
	}
	
	internal void RegisterUnitFormationWithArmy()
	{	// Army.Formation and Army.UnitFormations is identical in content in terms of units formation.
		// The difference is (Army.Formation + Army.StaticFormations)
		if (!PConfig.IsStaticFormation)
		{
			TheArmy.UnitFormations.Add(this);
		}
	}
	
	internal void DeRegisterFromArmy()
	{
		// List.Remove does nothing when the item is absent, so calling this twice is harmless.
		TheArmy.Formations.Remove(this);

		if (!PConfig.IsStaticFormation)
		{
			TheArmy.UnitFormations.Remove(this);
		}
	}
	
	public Vector3 GetPosition()
	{
		return _transform.position;
	}
	
	public bool IsEliminated()
	{
		return _pConfig.CurrentHealth <= 0f;
	}
	
	/// <summary>
	/// A target counts as valid only if it is set, still has health and is visible.
	/// </summary>
	public bool IsTargetValid()
	{
		return targetFormation != null && !targetFormation.IsEliminated() && targetFormation.IsVisible() ;
	}
	
	public bool IsTargetInRange()
	{
		return IsTargetInRange(targetFormation);
	}
	
	/// <summary>
	/// Ranged and magic formations compare squared straight-line distance against mRangeRange.
	/// Other formation types use navmesh path length. Height is zeroed only when the attacker
	/// stands higher. For example, with range 5, an attacker at (0,4,0) and a target at (4,0,0) are
	/// 5.66 apart in 3D, which is out of range, but 4 apart once flattened, which is in range.
	/// </summary>
	public bool IsTargetInRange(Formation target)
	{
		AttackProperty attackProp = _pConfig.GetAttackProperty();
		Vector3 myPos = GetPosition();
		
		Vector3 targetPos = target.GetPosition();

		//Vertical orientation shouldn't contribute to range check
		//since target is almost always on flat ground
		if (PConfig.TheFormationStats.FormationType == FormationClass.Range
			|| PConfig.TheFormationStats.FormationType == FormationClass.Magic)
		{
			if (myPos.y > targetPos.y)
			{
				myPos.y = 0;
				targetPos.y = 0;
			}
			// Comparing squared values avoids a square root.
			return Vector3.SqrMagnitude(myPos - targetPos) <= attackProp.mRangeRange.Data * attackProp.mRangeRange.Data;
		}
		else
		{
			return isPositionInMeleeRange(targetPos);
		}
	}

	// Use for custom equipment like boomberaid
	public bool isPositionInMeleeRange(Vector3 targetPos)
	{
		AttackProperty attackProp = _pConfig.GetAttackProperty();
		
		// Check path length
		NavMeshPath tempPath = new NavMeshPath();
		if (PConfig.TheNavMeshAgent.CalculatePath(targetPos, tempPath))
		{
			float pathLength = 0.0f;
			// Sums the segment lengths between consecutive corners. A path with a single corner
			// sums to 0.
			for (int i = 1; i < tempPath.corners.Length; ++i)
			{
				pathLength += Vector3.Distance(tempPath.corners[i], tempPath.corners[i-1]);
			}
			return pathLength <= attackProp.mMeleeRange.Data;
		}

		// No path could be found, guess by distance
		return Vector3.SqrMagnitude(GetPosition() - targetPos) <= attackProp.mMeleeRange.Data * attackProp.mMeleeRange.Data;
	}

	public bool IsIdling()
	{
		// TheEngagement != null => MeleeIdle
		// HasOnGoingPlayerTask == true => RangeIdle
		// LastMovementStopTime + 10 <= Time.time => Doing Nothing in the battle.
		return TheEngagement == null && !HasOnGoingPlayerTask() && LastMovementStopTime + IdleDuration <= Time.time;
	}

	public bool IsOutOfCombat()
	{	// The formation is not engaged.
		return _lastHostileActionTime + OutOfCombatDuration <= Time.time;
	}
	
	/// <summary>
	/// The obstructor check comes first, so any obstructor cancels stealth even if a stealth buff
	/// is active.
	/// </summary>
	public bool IsStealthed()
	{
		if (HasStealthObstructor)
		{ //cannot stealth if the obstructor method was used, this is used for reentrant prevention on singular frame
			return false;
		}
		
		// An engaged formation is never stealthed.
		return _pConfig.TheBuffAgent.HasStealth() && TheEngagement == null;
	}

	public bool HasTrueSight()
	{
		return _pConfig.HasTrueSight();
	}
	
	public bool IsVisible()
	{
		return _pConfig.GetVisibilityData();
	}
	
	/// <summary>
	/// The hostile timestamp updates before the invulnerability check, so even blocked hits keep
	/// the formation in combat. Damage is classed as ranged unless the attacker shares this
	/// formation's engagement. Modifiers then multiply in order. Finally, taunt sinks take the
	/// damage instead of this formation's health.
	/// </summary>
	public void TakeCombatDamageFrom(
		Formation Attacker,
		float damage,
		Army army,
		bool isCritical,
		bool isDirectCombat,
		ElementEnum element = ElementEnum.Neutral)
	{
		_lastHostileActionTime = Time.time;
		if (_pConfig.TheBuffAgent.HasInvulnerable())
		{
			PConfig.SetFormationFeedback(FormationFeedbackEnum.Invulnerable);
			return;
		}

		float receivingDmg = damage;
		if (Attacker != null)
		{
			if (_pConfig.TheBuffAgent.RetributionRatio > 0)
			{
				// Reflects the unmodified incoming damage times the retribution ratio. The
				// reflected call passes a null attacker, so the attacker's own retribution does
				// not bounce it back.
				Attacker.TakeCombatDamageFrom(null, receivingDmg * _pConfig.TheBuffAgent.RetributionRatio, TheArmy, false, false, _pConfig.GetElementType());
			}

			// A null engagement, or a different engagement, means this hit did not come from a
			// melee partner.
			if (TheEngagement == null
			    || TheEngagement != Attacker.TheEngagement)
			{	// Ranged/Spell attack.
				_pConfig.TheBuffAgent.OnBeingDamagedBy(Attacker, AttackType.Range);
				if (isDirectCombat)
				{
					Attacker.PConfig.TheBuffAgent.OnDamageDealtTo(this, AttackType.Range);
				}
				
				if (_pConfig.TheBuffAgent.IsEthereal())
				{
					receivingDmg *= _etherealDmgMod;
				}
			}
			else
			{	// Melee attack.
				_pConfig.TheBuffAgent.OnBeingDamagedBy(Attacker, AttackType.Melee);
				if (isDirectCombat)
				{
					Attacker.PConfig.TheBuffAgent.OnDamageDealtTo(this, AttackType.Melee);
				}
				if (_pConfig.TheBuffAgent.IsMeleeResist())
				{
					receivingDmg *= _meleeResistDmgMod;
				}
			}
			// The vulnerability multiplier uses the attacker's element. The no-attacker branch
			// below uses the element parameter instead.
			receivingDmg *= _pConfig.TheBuffAgent.GetVulnerabilityMultiplier(Attacker, Attacker.PConfig.GetElementType());
		}
		else
		{
			receivingDmg *= _pConfig.TheBuffAgent.GetVulnerabilityMultiplier(null, element);
			if (PConfig.TheFormationStats.TheTraits.HasDivine)
			{
				receivingDmg *= _etherealDmgMod;
			}
		}

		// Splits damage evenly and leaves this formation's health untouched. For example, 90
		// damage with 3 sinks sends 30 to each sink.
		if (TauntDamageSinks.Count > 0)
		{
			receivingDmg /= TauntDamageSinks.Count;
			for (int i = 0; i < TauntDamageSinks.Count; i++)
			{
				TauntDamageSinks[i](Attacker, receivingDmg, army, 
				                    (Attacker == null) ? element : Attacker.PConfig.GetElementType());
			}
			PConfig.SetFormationFeedback(FormationFeedbackEnum.Damage_Absorb);
		}
		else
		{
			_pConfig.DeductHealth(Attacker, receivingDmg, army, isCritical);
		}
		
		// Only spawner-owned formations outside melee retarget. They switch to the attacker if
		// they have no target, or if the attacker is closer than the current target (compared by
		// squared distance).
		if (TheSpawnerBelong != null && TheEngagement == null && Attacker != null)
		{	// This is an easy attempted effort to smartly change our attacking target...maybe?
			if (targetFormation == null)
			{
				targetFormation = Attacker;
			}
			else if (Vector3.SqrMagnitude(targetFormation.GetPosition() - _transform.position) > 
			         Vector3.SqrMagnitude(Attacker.GetPosition() - _transform.position))
			{
				targetFormation = Attacker;
			}
		}
	}
	
	public void TakeMoraleDamage(float amount)
	{
		_pConfig.TakeMoraleDamage(amount);
	}
	
	/// <summary>
	/// Damage dealt refreshes the hostile timestamp. Life steal restores damage times ratio, so 50
	/// damage at 0.2 heals 10.
	/// </summary>
	public void DealsDamage(float damage)
	{
		_lastHostileActionTime = Time.time;
		float lifeSteal = _pConfig.TheBuffAgent.LifeStealRatio;
		_pConfig.RestoreHealth(damage * lifeSteal);
	}

	public float GetAttackDamage()
	{
		return _pConfig.GetTotalAttack();
	}
	
	/// <summary>
	/// A non-null engagement enters melee and a null engagement leaves it. Each path enables a
	/// different behavior group.
	/// </summary>
	public void OnMeleeEngaged(MeleeEngagement engagement, Formation engagedFormation = null)
	{
		TheEngagement = engagement;
		if (TheEngagement != null)
		{
			// Only player-controlled formations (no spawner) have their task cancelled, which lets
			// the melee behavior take over.
			if (TheSpawnerBelong == null && currentPlayerTask != null)
			{
				// Warning: this CancelTask() alters the formation behavior.
				currentPlayerTask.CancelTask();
			}

			// Static formations keep their target and behaviors unchanged. Charge and siege are
			// still cancelled below.
			if (!PConfig.IsStaticFormation && engagedFormation != null)
			{	// Can't simply set target formation to hostile formation, it may be a large formation with portion of its melee in engagement.
				UpdateTargetFormation(engagedFormation);
				
				if (TheSpawnerBelong == null)
				{	// From now on, the controller of Formation is SoldierIdle/MountIdle/SiegeIdle
					DisableAllBehaviors();
					EnableBehavior(BehaviorGroup.Melee);
				}
			}

			BreakCharge();
			CancelSiege();
		}
		else
		{	// From now on, the controller of Formation is SoldierAttack/MountAttack/SiegeAttack
			if (TheSpawnerBelong == null)
			{	// Here we are trying to patch up SoldierAttack/MountAttack sliding issue
				// We stop current moves, and wait next "if (distance > attackProp.mRangeRange.Data)" to correct the path.
				// However the continuous 2 frame sliding may not be eliminable, since we can't know the next destination in one frame.
				TheServerPathfinder.CancelCurrentMovement();
				EnableBehavior(BehaviorGroup.Attack);
			}
			else
			{	// From now on, the AI is enabled for and only for the Spawners.
				EnableBehavior(BehaviorGroup.Spawner);
			}

			// Leaving melee resets the flanking list and the undead morale tick counter.
			FlankingFormations.Clear();
			UndeadMeleeTick = 0;
		}
	}

	public Team GetTeam()
	{	// Used by server Light Ball Spamkill attack
		if (TheArmy == null)
		{
			return null;
		}
		return TheArmy.TheTeam;
	}

	public void UpdateTargetFormation(Formation hostileFormation)
	{	// Can't simply set target formation to hostile formation, it may be a large formation with portion of its melee in engagement.
		targetFormation = hostileFormation;

		// On the server, clearing the target also ends any mount charge.
		if (GameUtil.IsServer() && targetFormation == null)
		{
			BreakCharge();
		}
	}
	
	/// <summary>
	/// IsCharging is true only for Mount formations, so the cast here yields the mount behavior.
	/// </summary>
	public void BreakCharge()
	{
		if (IsCharging())
		{
			MountTypeBehavior mountBehavior = (TheFormationCombatBehavior as MountTypeBehavior);
			mountBehavior.EndCharge();
		}
	}

	/// <summary>
	/// Has no effect when the combat behavior is not a MountTypeBehavior. Only setting the bonus
	/// shows feedback.
	/// </summary>
	public void SetChargeBonus(bool hasChargeBonus)
	{
		MountTypeBehavior movement = (TheFormationCombatBehavior as MountTypeBehavior);
		if (movement != null)
		{
			movement.HasChargeBonus = hasChargeBonus;
			if (hasChargeBonus)
			{
				PConfig.SetFormationFeedback(FormationFeedbackEnum.Charge_Bonus);
			}
		}
	}

	public bool HasChargeBonus()
	{
		MountTypeBehavior movement = (TheFormationCombatBehavior as MountTypeBehavior);
		if (movement != null)
		{
			return movement.HasChargeBonus;
		}
		return false;
	}

	public void CancelSiege()
	{
		SiegeTypeBehavior movement = (TheFormationCombatBehavior as SiegeTypeBehavior);
		if (movement != null)
		{
			movement.CancelShoot();
		}
	}

	internal bool HasOnGoingPlayerTask()
	{
		if (currentPlayerTask == null)
		{
			return false;
		}
		return currentPlayerTask.GetTaskStatus() == TaskStatus.Running;
	}
	
	/// <summary>
	/// An engaged formation that cannot move drops the command and tells the client to abort. An
	/// engaged formation that can still move proceeds.
	/// </summary>
	internal void OnFormationMoveToCmd(FormationMoveToCmd p)
	{
		if (TheEngagement != null && !CanMove())
		{	// You can't move while engaged, so drop this command	
			GameUtil.Log1Red("In melee and cannot move, drop formation move to command");
			UnitCannotMoveTaskAbortCmd cmd = new UnitCannotMoveTaskAbortCmd();
			cmd.mFormationID.Data = (int)p.mNetid.Data;
			p.TheNetWork.SendToClient(cmd);
			return;
		}
		
		// Stealthed, unseen formations ambush before the old task is cancelled.
		if (IsStealthed() && !IsVisible())
		{
			PerformAmbush();
		}
		
		if (currentPlayerTask != null)
		{
			currentPlayerTask.CancelTask();
		}
		
		BreakCharge();
		CancelSiege();

		// Clears the target so moving does not resume attacking the old one.
		targetFormation = null;
		currentPlayerTask = new PlayerMoveToTask(this, p);
	}

	internal void OnFormationAttackFormationCmd(FormationAttackFormationCmd p)
	{	// mTargetFormationId may stand for a unit formation or a Tower
		NetObjectInfo targetNetInfo = NetEntitySystem.Singleton.GetNetEntityInfo((int)p.mTargetFormationId.Data);

		// The engagement checks run only when the id resolves to a formation. Other targets skip
		// straight to creating the task.
		if (targetNetInfo != null && targetNetInfo.TheConfigurator is FormationPropertyConfigurator)
		{	// If attacker is not "Static", NetEntitySystem.Singleton.OnNetFormationRemovedEvent
			// We had put this IF-CHECK in PlayerAttackFormationTask.HandleAttack, but it doesn't stop 
			// a isolated command if the victim formation is destoryed.
			Formation victim = ((FormationPropertyConfigurator)targetNetInfo.TheConfigurator).TheFormation;
			
			if (TheEngagement != null)
			{
				// Re-ordering an attack on the current melee victim only cancels the pending task
				// and keeps fighting.
				if (TheEngagement.IsAttackingTarget(this, victim))
				{	// If already attacking target, no need to re-attack
					if (currentPlayerTask != null)
					{
						currentPlayerTask.CancelTask();
					}
					return;
				}

				// A rooted, engaged formation may switch only to a victim already in range.
				if (!CanMove() && !IsTargetInRange(victim))
				{
					GameUtil.Log1Red("In melee, new target not in range and cannot move, so drop formation attack formation command");
					UnitCannotMoveTaskAbortCmd cmd = new UnitCannotMoveTaskAbortCmd();
					cmd.mFormationID.Data = (int)p.mNetid.Data;
					p.TheNetWork.SendToClient(cmd);
					return;
				}
			}
		}

		if (IsStealthed() && !IsVisible())
		{
			PerformAmbush();
		}

		if (currentPlayerTask != null)
		{
			currentPlayerTask.CancelTask();
		}
		
		CancelSiege();
		currentPlayerTask = new PlayerAttackFormationTask(this, p);
	}

	/// <summary>
	/// Replaces the task with a skill cast and clears any queued follow-up.
	/// </summary>
	internal void OnUseActiveSkillCmd(UseActiveSkillCmd p)
	{	// On server side
		if (currentPlayerTask != null)
		{
			currentPlayerTask.CancelTask();
		}
		currentPlayerTask = new PlayerCastSkillTask(this, p);
		nextPlayerTask = null;
	}
	
	/// <summary>
	/// Promotes a queued task when there is one. Otherwise the finished skill task stays current.
	/// </summary>
	internal void OnActiveSkillComplete()
	{	// On server side, called by PlayerCastSkillTask.ActiveSkillComplete
		if (nextPlayerTask != null)
		{
			currentPlayerTask.CancelTask();
			currentPlayerTask = nextPlayerTask;
		}
	}

	internal void OnDestDegreeYCmd(DestDegreeYCmd p)
	{
		// Looks up the FormationMoveNet component on every call rather than caching it.
		FormationMoveNet moveNet = (FormationMoveNet)_pConfig.GetComponent(typeof(FormationMoveNet));
		moveNet.UpdateDestRot(p);
	}
	
	public float GetHealth()
	{
		return _pConfig.CurrentHealth;
	}
	
	public FormationSkillAgent TheSkillAgent { get; set; }
	
	internal string GetToolTip()
	{
		return _pConfig.GetToolTip();
	}

	public FormationPropertyConfigurator GetFormationPropertyConfig()
	{
		return _pConfig;
	}

	public bool IsCharging()
	{	// Currently, charging related movement is only for Mount
		if (_pConfig.TheFormationStats.FormationType == FormationClass.Mount)
		{
			MountTypeBehavior mountBehavior = (TheFormationCombatBehavior as MountTypeBehavior);
			return mountBehavior.IsCharging;
		}
		return false;
	}
	
	public bool CanMove()
	{
		return CanPerformState(ControlMask.CANNOT_MOVE);
	}
	
	public bool CanAttack()
	{
		return CanPerformState(ControlMask.CANNOT_ATTACK);
	}
	
	public bool CanUseSkill()
	{
		return CanPerformState(ControlMask.CANNOT_USESKILL);
	}
	
	/// <summary>
	/// Returns false for an inactive configurator. Otherwise the ControlMask value is a bit index
	/// into StateMask. For example, index 2 gives mask 0b100, and a StateMask of 0b101 has that bit
	/// set, so the check returns false.
	/// </summary>
	private bool CanPerformState(ControlMask controlMaskState)
	{
		if (!PConfig.IsActive()) return false;
		
		byte mask = (byte)(1 << (byte)controlMaskState);
		return (mask & _pConfig.StateMask) == 0;
	}
	
	public void KillUnits(Formation attacker, int numberToKill, Army player, bool deductTeamHealth = true)
	{
		_pConfig.KillUnits(attacker, numberToKill, player, deductTeamHealth);
	}

	public bool IsIllusion()
	{
		// Any finite lifespan marks the formation as an illusion.
		return _pConfig.GetLifeSpan() == float.PositiveInfinity ? false : true;
	}

	/// <summary>
	/// Reads the waypoint at the cursor without advancing.
	/// </summary>
	public Vector3? GetCurrentWaypoint()
	{
		if (PathToFollow != null && PathToFollow.Length > _wayPointUsed)
		{
			return PathToFollow[_wayPointUsed];
		}
		return null;
	}
	
	/// <summary>
	/// Advances the cursor and then returns that waypoint. For a 3-point path starting at 0, calls
	/// return index 1, then index 2, then null, and a null result leaves the cursor unchanged.
	/// </summary>
	public Vector3? GetNextWaypoint()
	{
		if (PathToFollow != null && PathToFollow.Length > _wayPointUsed + 1)
		{
			return PathToFollow[++_wayPointUsed];
		}
		return null;
	}
	
	/// <summary>
	/// Queries Behavior components fresh instead of using the cached array, enables only the
	/// Spawner group and disables the rest.
	/// </summary>
	public void SetAggressiveAI(Vector3[] path)
	{
		PathToFollow = path;
		_wayPointUsed = 0;
		
		Behavior[] behaviors = gameObject.GetComponents<Behavior>();
		foreach (Behavior behavior in behaviors)
		{
			if (behavior.group == (int)BehaviorGroup.Spawner)
			{
				behavior.enabled = true;
			}
			else
			{
				behavior.enabled = false;
			}
		}
	}
	
	public float GetCurrentSpeed()
	{
		return _pConfig.TheNavMeshAgent.velocity.magnitude;
	}
	
	public float GetMaxSpeed()
	{
		return _pConfig.GetMaxSpeed();
	}
	
	/// <summary>
	/// Exclusive: enables the matching group and disables every other cached behavior.
	/// </summary>
	public void EnableBehavior(BehaviorGroup behavior)
	{
		if (_behaviors != null)
		{
			for (int i=0; i<_behaviors.Length; ++i)
			{
				Behavior b = _behaviors[i];
				if (b.group == (int)behavior)
				{
					b.enabled = true;
				}
				else
				{
					b.enabled = false;
				}
			}
		}
		else
		{
			Debug.LogError("Behavior not found in NetFormation");
		}
	}

	public void DisableAllBehaviors()
	{
		if (_behaviors != null)
		{
			for (int i=0; i<_behaviors.Length; ++i)
			{
				_behaviors[i].enabled = false;
			}
		}
	}
	
	public void AddRevealSource(int sourceID)
	{
		if (!_revealSourceID.Contains(sourceID))
		{
			_revealSourceID.Add(sourceID);
		}
	}
	
	public void RemoveRevealSource(int sourceID)
	{
		_revealSourceID.Remove(sourceID);
	}
	
	public void AddStealthObstructorSource(int sourceID)
	{
		if (!_stealthObstructorsID.Contains(sourceID))
		{
			_stealthObstructorsID.Add(sourceID);
		}
	}
	
	public void RemoveStealthObstructorSource(int sourceID)
	{
		_stealthObstructorsID.Remove(sourceID);
	}
	
	internal void DeregisterClient()
	{
		if (GameUtil.IsClient())
		{
			ClientManager.Singleton.AllClientFormations.Remove(this);
		}
	}

	/// <summary>
	/// The victim's army records the loss and this army records the kill. FormationLost receives
	/// the killer here and in DieToOpposingFormation.
	/// </summary>
	public void KillOpposingFormation(Formation victim)
	{
		ArmyPropertyConfigurator armyAPC = TheArmy.TheConfig;
		ArmyPropertyConfigurator victimAPC = victim.TheArmy.TheConfig;
		
		victimAPC.FormationLost(this);
		armyAPC.FormationKilled(this, victim);
	}

	public void DieToOpposingFormation(Formation killer)
	{
		ArmyPropertyConfigurator armyAPC = TheArmy.TheConfig;
		ArmyPropertyConfigurator killerAPC = killer.TheArmy.TheConfig;

		armyAPC.FormationLost(killer);
		killerAPC.FormationKilled(killer, this);
	}

	/// <summary>
	/// FormationLost receives this formation itself. A null player records only the loss.
	/// </summary>
	public void DieToPlayer(Army player)
	{
		TheArmy.TheConfig.FormationLost(this);
		if (player != null)
		{
			player.TheConfig.FormationKilled(null, this);
			GameUtil.Log2Cyan("Die to " + player.CommanderName);
		}
	}

	/// <summary>
	/// Damage is a fraction of max health, so 0.1 with a max of 500 deducts 50. Sheltered
	/// formations take none.
	/// </summary>
	public void ApplyGlobalHazard(float healthRatioDamage)
	{
		if (!PConfig.TheBuffAgent.InShelter)
		{
			PConfig.DeductHealth(null, healthRatioDamage * PConfig.GetMaxHealth(), null, false);
		}
	}
	
	private string _formationname;
	/// <summary>
	/// Cached on first read, so a later rename of the configurator is not reflected.
	/// </summary>
	public string FormationName
	{
		get
		{
			if (_formationname == null)
			{
				_formationname = PConfig.name;
			}
			return _formationname;
		}
	}
	
	public void RegisterAsWolfkin()
	{
		TheArmy.Wolfkins.Add(this);
	}
	
	public void DeregisterWolfkin()
	{	// This method will be called ServerGaurdianDefence.Start
		TheArmy.Wolfkins.Remove(this);
	}
	
	private byte UndeadMeleeTick = 0;
	/// <summary>
	/// Morale damage is applied once per 4 ticks, and the remainder carries over. For example, 6
	/// ticks cost 1 morale and leave 2. OnMeleeEngaged resets the counter when the formation leaves
	/// melee.
	/// </summary>
	public void AddUndeadMeleeTick()
	{	// 1 Morale damage per 4 melee unit (including wolfkins) per second
		UndeadMeleeTick++;
		while (UndeadMeleeTick >= 4)
		{
			UndeadMeleeTick -= 4;
			TakeMoraleDamage(1f);
		}
	}

	/// <summary>
	/// Notifies all clients whenever the buff agent allows an ambush, then applies 10 morale damage
	/// and Ambush feedback to each hostile formation within 20 units.
	/// </summary>
	public void PerformAmbush()
	{
		if (PConfig.TheBuffAgent.CanAmbush())
		{
			FormationMoraleShockCmd net = new FormationMoraleShockCmd();
			net.mFormationID.Data = NetId;
			net.SendToAllClients();
			
			List<Formation> formations = EffectManager.Singleton.GetAllFormationsInDistance(GetPosition(), 20f);
			for (int i = 0; i < formations.Count; i++)
			{
				if (EffectManager.Singleton.IsValidTarget(
					TheArmy.TheTeam, formations[i],
					TargetType.UNITS_HOSTILE_FORMATIONS, true))
				{
					formations[i].PConfig.SetFormationFeedback(FormationFeedbackEnum.Ambush);
					formations[i].TakeMoraleDamage(10f);
				}
			}
		}
	}
	
	public List<SoulLinkEvent> TauntDamageSinks = null;

	/// <summary>
	/// Ignores duplicates so that one sink does not receive two shares of the split damage.
	/// </summary>
	public void RegisterDamageSink(SoulLinkEvent sle)
	{
		if (!TauntDamageSinks.Contains(sle))
		{
			TauntDamageSinks.Add(sle);
		}
	}
	
	public void UnregisterDamageSink(SoulLinkEvent sle)
	{
		if (TauntDamageSinks.Contains(sle))
		{
			TauntDamageSinks.Remove(sle);
		}
	}
	
	/// <summary>
	/// Dead formations are ignored. Clients are told the new position before the server warps the
	/// navmesh agent.
	/// </summary>
	public void TeleportToPosition(Vector3 position)
	{
		if (!PConfig.IsDead())
		{
			FormationTeleportCmd net = new FormationTeleportCmd();
			net.mFormationID.Data = NetId;
			net.mPosition.Data = position;
			net.SendToAllClients();
			
			PConfig.TheNavMeshAgent.Warp(position);
		}
	}
	
	public bool CanBeCountered()
	{
		return PConfig.TheBuffAgent.CanBeCountered();
	}

	public bool CanCounterAll()
	{
		return PConfig.TheBuffAgent.CanCounterAll();
	}
	
	/// <summary>
	/// Subscribers run first, and Spell_Immune feedback is set whether or not anyone is subscribed.
	/// </summary>
	public void TriggerBlockHostileEffect()
	{
		if (OnBlockHostileEffect != null)
		{
			OnBlockHostileEffect(this);
		}
		PConfig.SetFormationFeedback(FormationFeedbackEnum.Spell_Immune);
	}
	
	public void TriggerEnterCapturePoint()
	{
		if (OnEnterCapturePoint != null)
		{
			OnEnterCapturePoint(this);
		}
	}
	
	public void TriggerExitCapturePoint()
	{
		if (OnExitCapturePoint != null)
		{
			OnExitCapturePoint(this);
		}
	}
	
	private GameObject _moraleShockEffects;
	/// <summary>
	/// Creates the effect once and reuses it. Disabling and then re-enabling restarts it, and it is
	/// parented to the configurator's transform so it follows the formation.
	/// </summary>
	public void PlayMoraleShockEffects()
	{
		if (_moraleShockEffects == null)
		{
			_moraleShockEffects = GameUtil.CreateGameObjectByPrefabPath("ClientSide/HardcodedEffects/[E]Morale_Shock");
		}
		
		VisualEffectManager.Singleton.EnableEffect(_moraleShockEffects, false);
		_moraleShockEffects.transform.position = PConfig.transform.position;
		_moraleShockEffects.transform.parent = PConfig.transform;
		VisualEffectManager.Singleton.EnableEffect(_moraleShockEffects, true);
	}
	
	/// <summary>
	/// Cleared whenever the formation leaves melee in OnMeleeEngaged.
	/// </summary>
	public List<Formation> FlankingFormations = new List<Formation>();
}
