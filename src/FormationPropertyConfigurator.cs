/*
 * Runs one networked formation: it registers the formation's properties, drives its per-frame
 * logic, and applies the health, morale, attack, speed, stealth, siege and lifespan rules. Awake
 * creates the buff agent. RegisterProperties then builds the property set, the Formation and the
 * skill agent, and on clients RegisterPropertyEvent binds each property type to its On...Property
 * handler. Server-side methods such as DeductHealth, KillUnits, RestoreHealth and the Set... calls
 * write property data, and the client handlers react to that data by updating health bars,
 * portraits, effects and navigation. Current health, max health and morale share one
 * HealthProperty, and most health changes recompute the squad count from the health fraction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FormationPropertyConfigurator : MonoBehaviour, IPropertyConfigurator, INavigatable
{
    #region Private Members

    [SerializeField]
    GameObject  onCreateEffects; // Spawned up particle
    public GameObject FormationOrientationMarker;
    public GameObject EffectMarker;

    public FormationMemSpawner TheFormationMemSpawner;
    public GameObject TheFormationIcon;
    public GameObject AuraPrefab;

    /// <summary>
    /// Refreshed every frame at the start of Update from the hide-visibility property, so it always
    /// reflects the latest property value.
    /// </summary>
    public bool IsVisibleToEnemy; // this is for client rendering only
    
    public NavMeshAgent TheNavMeshAgent;
    /// <summary>
    /// Time.time of the last one-point morale regen; the next regen fires once more than
    /// _moraleRegenInterval seconds have passed since then.
    /// </summary>
    private float _lastMoraleRegen; // used on server
    /// <summary>
    /// True exactly when _poisonTerrainDegen is nonzero; DegenerateHealth sets both together.
    /// </summary>
    private bool _isDegeneratingHealth;
    private float _lastHealthDegen; // used on server
    /// <summary>
    /// Fraction of max health removed per degeneration tick before the morale factor is applied,
    /// for example 0.02 of 1000 max health is 20.
    /// </summary>
    private float _poisonTerrainDegen;
    public FormationMoveNet TheFormationMoveNet;

    /// <summary>
    /// Seconds of inactivity left; the server counts it down only while health is above zero, and
    /// IsActive reports true once it is zero or below.
    /// </summary>
    private float _inactiveDuration;
    /// <summary>
    /// Time.time of the next once-a-second inactive heal tick; zero means the first tick happens
    /// immediately.
    /// </summary>
    private float _nextInactiveUpdate;
    /// <summary>
    /// Fraction of max health added per inactive tick, set by SetInactiveDuration to 1/duration.
    /// </summary>
    private float _inactiveHealthIncrement;

    /// <summary>
    /// Seconds left before another attacked notification may be raised; Update clamps it to exactly
    /// 0 because OnFormationTargetProperty tests for equality with 0.
    /// </summary>
    private float _clientNotificationCD;

    private float _moraleRegenInterval = 1f;
    private float _healthRegenInterval = 1f;
    /// <summary>
    /// Infinity means no time limit. Finite values shrink every frame, the server kills the
    /// formation at zero or below, and ClientOnFormationDeath picks the unsummon path whenever the
    /// value is not infinity.
    /// </summary>
    private float _lifespan = float.PositiveInfinity;
    public int CurrentSquadCount;

    private FOWRevealer _fowRevealer;

    #endregion
    /// <summary>
    /// Acts as the value 100 in morale and health-percentage math: the morale ceiling, the
    /// reference point of the damage multiplier (100 minus morale) and the scale for percent of
    /// missing health.
    /// </summary>
    private const float _notificationRefreshTime = 100f;

    #region Debugging

    /// <summary>
    /// Setting this true in the inspector kills one unit on the next Update; the flag then clears
    /// itself.
    /// </summary>
    public bool KillInEditor = false;

    #endregion

    #region Public Members

    /// <summary>
    /// Raised every frame from Update with the remaining lifespan; OnLifespanProperty subscribes a
    /// timer widget to it for friendly formations.
    /// </summary>
    public event OnValueChanged OnLifespanChanged;

    #region Property Config
    /// <summary>
    /// Taken from the same GameObject in RegisterProperties; RegisterPropertyEvent dereferences it,
    /// so it must be assigned first.
    /// </summary>
    public PropertyManager ThePropertyManager { get; set; }

    //Offset inspection usage
    private EntityConfigProperty EntityConfigP;
    /// <summary>
    /// Holds current health, max health and morale; the same instance is passed to HealthAgent and
    /// to the portrait HUD, so those agents read live values.
    /// </summary>
    private HealthProperty _healthP;
    private AttackProperty _attackP;
    private ControlStateProperty _stateP;
    private MoveSpeedProperty _moveP;
    private AnimateSpeedProperty _aniSpeedP;
    private HideVisibilityProperty _visibilityProperty;
    /// <summary>
    /// The SkilledProperty written by PlaySkillHitEffect, kept apart from the nine SkilledProperty
    /// slots handed to the buff agent.
    /// </summary>
    private SkilledProperty _hitEffectProperty;
    private DestDegreeYProperty _destYRotProperty;
    public SupplyProperty TheSupplyP;
    public OverTimeMoraleProperty TheOTMoraleP;
    public OverTimeHealthProperty TheOTHealthP;
    public FormationFeedbackProperty TheFeedbackP;
    private LifespanProperty _lifespanP;
    private StealthProperty _stealthP;
    private VisionProperty _visionP;
    private DamageProperty _damageP;
    #endregion

    #region Agent
    public HealthAgent TheHealthAgent { get; set; }
    public PortraitHealthAgent TheHealthLabelTopLeft { get; set; }
    public FormationPortraitHUDAgent ThePortraitHudAgent { get; set; }
    public Formation TheFormation { get; set; }
    public FormationSkillAgent TheSkillAgent { get; set; }
    /// <summary>
    /// Computed once in OnEntityConfigProperty; when true, IsVisibleToMeInClient returns true
    /// regardless of the visibility property.
    /// </summary>
    public bool SameTeamInClient;

    private ActorEnum _actorType;
    public FormationBuffAgent TheBuffAgent;
    /// <summary>
    /// Set in OnFormationOwnerProperty and compared with the client's controlled army object to
    /// decide whether to show the portrait and the bar button.
    /// </summary>
    private GameObject TheArmyObject;
    #endregion

    public FormationUnitStat TheFormationStats;
    public UseCardTask SummonCardTask { get; set; }
    public GameObject TheAuraDisplay { get; set; }
    public GameObject UnsummonEffect { get; set; }

    public ClientFormationControl TheFormationControl;
	public GameObject WarningProjection;
	/// <summary>
	/// The only warning instance, created lazily from WarningProjection under the effects root,
	/// then reused: ScaleWarningProjection sizes it and OnSiegePositionProperty moves and toggles
	/// it.
	/// </summary>
	public GameObject _spawnedWarning;

    public LayoutOffset TheFormationLayout { get; set; }

    public bool VisibleToPlayer;
    /// <summary>
    /// Frame number of the last refresh of sightParams; GetSightParam recomputes the cached values
    /// at most once per frame.
    /// </summary>
    private int lastSightComputeFrame;
    private TeamSightParams sightParams = new TeamSightParams();

    private GameObject _stealthStatusEffect;
    private GameObject _stealthCastEffect;
    /// <summary>
    /// Pooled stealth effect players; index i is reused for the member at index i of MembersAlive
    /// on later displays.
    /// </summary>
    private List<EffectPlayer> _stealthEffectPlayer = new List<EffectPlayer>();

    public AudioSource TheAudioSource { get; set; }

    #region Unity Interface
    /// <summary>
    /// Order matters here. TheBuffAgent must exist before RegisterProperties hands it
    /// SkilledProperty slots and before RegisterPropertyEvent binds TheBuffAgent.OnSkilledProperty.
    /// </summary>
    private void Awake()
    {
        TheAudioSource = gameObject.GetComponent<AudioSource>();

        if (TheAudioSource == null)
        {
            TheAudioSource = gameObject.AddComponent<AudioSource>();
        }

        AudioUtil.ConfigureAudioSource(TheAudioSource);

		if (TheBuffAgent == null)
        {
            TheBuffAgent = new FormationBuffAgent(this);
        }

        // RegisterProperties assigns ThePropertyManager, which RegisterPropertyEvent dereferences,
        // so swapping these two calls would fail on a null manager.
        RegisterProperties();
        RegisterPropertyEvent();
        TheNavMeshAgent = gameObject.GetComponent(typeof(NavMeshAgent)) as NavMeshAgent;
	
	
        TheFormationControl = gameObject.GetComponent(typeof(ClientFormationControl)) as ClientFormationControl;
        TheFormationMoveNet = gameObject.GetComponent<FormationMoveNet>();

        // Only clients subscribe to the portrait manager's active-state event; OnDestroy removes
        // the handler.
        if (GameUtil.IsClient())
        {
            FormationPortraitHUDAgentManager.OnSelectiveActiveStateChange += OnSelectiveActiveStateChanged;
        }
    }

    private void OnSelectiveActiveStateChanged(bool newState)
    {
        // The bar button is toggled only for formations of the locally controlled army that have a
        // health agent and are not buildings.
        if (ClientManager.Singleton.ArmyObjectInControl == TheArmyObject && TheHealthAgent != null && !IsStaticFormation)
        {
            TheHealthAgent.TheBarConfig.ShowButton(newState);
        }
    }

    /// <summary>
    /// The first part of each frame runs on both client and server: visibility, formation, buffs,
    /// health bar, portrait and lifespan. The rest splits on GameUtil.IsServer.
    /// </summary>
    private void Update()
    {
        IsVisibleToEnemy = _visibilityProperty.IsVisible(); // update the visibility of the Formation

        if (KillInEditor)
        {
            KillUnits(null, 1, TheFormation.TheArmy, true);
            KillInEditor = false;
        }

        if (TheFormation != null)
        {
            TheFormation.Update();
        }

        if (TheBuffAgent != null)
        {
            TheBuffAgent.Update();
        }

        if (TheHealthAgent != null)
        {
            TheHealthAgent.Update();
            if (EffectMarker != null)
            {
                // Keeps the effect marker on the member spawner's looking position, so effects
                // follow the formation as it moves.
                EffectMarker.transform.position = TheFormation.TheClientMemSpawner.GetTargetLookingPos();
            }

			// A dead formation's portrait is removed from the HUD selection on the first frame the
			// agent is still active.
			if (IsDead() && ThePortraitHudAgent != null && ThePortraitHudAgent.Active)
            {
                FormationPortraitHUDAgentManager.Singleton.RemoveSelection(ThePortraitHudAgent);
            }
        }
        if (TheHealthLabelTopLeft != null)
        {
            TheHealthLabelTopLeft.Update();
        }

        
        if (ThePortraitHudAgent != null) 
        {
            ThePortraitHudAgent.Update();
            // Moving takes priority over combat state. Otherwise melee shows Melee, no engagement
            // shows Idle, and any other attack method, such as siege, falls through to Range.
            if (TheFormationMoveNet.IsMoving)
            {
                ThePortraitHudAgent.TheTopLeftUnitConfig.UpdateFormationAction(FormationActionEnum.Move);
            }
            else if (TheFormationControl.TheCombatData.AttackMethod == EngagementType.EngagementMelee)
            {
                ThePortraitHudAgent.TheTopLeftUnitConfig.UpdateFormationAction(FormationActionEnum.Melee);
            }
            else if(TheFormationControl.TheCombatData.AttackMethod == EngagementType.None)
            {
                ThePortraitHudAgent.TheTopLeftUnitConfig.UpdateFormationAction(FormationActionEnum.Idle);
            }
            else
            {
                ThePortraitHudAgent.TheTopLeftUnitConfig.UpdateFormationAction(FormationActionEnum.Range);
            }
        }

        // keep track of formation lifespan
        _lifespan -= Time.deltaTime;
        // The lifespan is decremented on both sides just above. Infinity minus deltaTime stays
        // infinity, so formations with no limit never reach the kill branch. Subscribers get the
        // remaining seconds every frame.
        if (OnLifespanChanged != null)
        {
            OnLifespanChanged(_lifespan);
        }

        if (GameUtil.IsServer())
        {
            if (_lifespan <= 0)
            {
                // An expired lifespan removes 99 units at once with no attacker and no army;
                // deductTeamHealth takes its default of true.
                KillUnits(null, 99, null);
            }

			// Inactive recovery runs only while health is above zero. For example, a duration of 4
			// gives an increment of 0.25; with 800 max health each one-second tick adds 200, so
			// health goes from 1 to the max after four ticks, and the clamp stops it there.
			if(_inactiveDuration > 0 && _healthP.mCurrentHealth.Data > 0f)
			{
				_inactiveDuration -= Time.deltaTime;
				// A zero _nextInactiveUpdate makes the first tick fire on the same frame; after
				// that, ticks are one second apart.
				if(_nextInactiveUpdate == 0f || _nextInactiveUpdate <= Time.time)
				{
					_nextInactiveUpdate = Time.time + 1f;
					_healthP.mCurrentHealth.Data += _inactiveHealthIncrement * _healthP.mMaxHealth.Data;
					if (_healthP.mCurrentHealth.Data > _healthP.mMaxHealth.Data)
					{
						_healthP.mCurrentHealth.Data = _healthP.mMaxHealth.Data;
					}
					ServerOnHealthChange();
				}
			}	
			
			// handle poison terrain degeneration after some interval
			if(_isDegeneratingHealth && _lastHealthDegen + _healthRegenInterval < Time.time)
            {
                // Example: degen 0.02 and max health 1000 give a deduction of 20. Morale 75 gives
                // a factor of 1 + (100 - 75) / 50 = 1.5, so 30 health would be lost. With only 25
                // health left, the remaining health would be -5, which triggers the clamp below.
                float deduction = _poisonTerrainDegen * GetMaxHealth();
                float moraleFactor = 1f + ((_notificationRefreshTime - _healthP.mMorale.Data) / 50f);
                float remainingHealth = _healthP.mCurrentHealth.Data - deduction * moraleFactor;

                if (remainingHealth < 1f)
                {
                    // we want DOT to kill the formation, however, CONSUMPTION to kill needs to be handled
                    deduction = (_healthP.mCurrentHealth.Data - 1f) / moraleFactor; // ensure only 1 health remaining on next deduction
                }

                // DeductHealth applies the same morale factor again, so the clamped value lands
                // health at exactly 1: (25 - 1) / 1.5 = 16, times 1.5 is 24. Once health is 1, the
                // clamped deduction is 0, and DeductHealth's floor of 1 turns it into a killing
                // hit on the following tick.
                DeductHealth (null, deduction, null, false);
                // The timer resets after each tick, so ticks are spaced by at least
                // _healthRegenInterval seconds of game time.
                _lastHealthDegen = Time.time;
            }
            
            // Being out of combat needs both idle and out-of-combat state. Either handler of the
            // buff agent is called every server frame, not only on the transition.
            if (TheFormation.IsIdling() && TheFormation.IsOutOfCombat())
            {
                TheBuffAgent.HandleOutOfCombat();

                // Morale regenerates by 1 per interval only outside difficult terrain and only
                // while morale is above zero, so a formation at exactly 0 morale gets no regen
                // here.
                if (!TheBuffAgent.InDifficultTerrain && _healthP.mMorale.Data > 0f && _lastMoraleRegen + _moraleRegenInterval < Time.time)
                {
                    RecoverMorale(1f); 
                    _lastMoraleRegen = Time.time;
                }
            }
            else
            {
                TheBuffAgent.HandleEnterCombat();
            }

        }
        else
        {
            if (_clientNotificationCD > 0f)
            {
                // The client-side notification cooldown counts down and is clamped to exactly 0 so
                // that the equality test in OnFormationTargetProperty can pass again.
                _clientNotificationCD -= Time.deltaTime;
                if (_clientNotificationCD < 0f)
                {
                    _clientNotificationCD = 0f;
                }
            }

            if (TheAuraDisplay != null)
            {
                Vector3 pos = TheFormationMemSpawner.GetTargetLookingPos();
                // The aura projector follows the formation horizontally but is pinned at a height
                // of 30 so it projects down onto the ground.
                TheAuraDisplay.transform.position = new Vector3(pos.x, 30f, pos.z);
            }
        }
    }
    #endregion

    /// <summary>
    /// Turns off both the ground selection projector and the health bar selection; ClientHideUnit
    /// calls this when an enemy formation disappears.
    /// </summary>
    public void ClearHighlight()
    {
        TheFormationMemSpawner.SetProjectorSelection(false);
        TheHealthAgent.TheBarConfig.SetSelection(false);
    }

    /// <summary>
    /// The server returns at once, so these handlers exist only on clients. Each handler is keyed
    /// by property type and receives the property that changed. SkilledProperty changes go straight
    /// to the buff agent.
    /// </summary>
    public void RegisterPropertyEvent()
    {
        if (GameUtil.IsServer())
        {
            return;
        }

        ThePropertyManager.AddPropertyHandler(typeof(FormationOwnerProperty), OnFormationOwnerProperty);
        ThePropertyManager.AddPropertyHandler(typeof(EntityConfigProperty), OnEntityConfigProperty);
        ThePropertyManager.AddPropertyHandler(typeof(HealthProperty), OnHealthProperty);        
        ThePropertyManager.AddPropertyHandler(typeof(FormationTargetProperty), OnFormationTargetProperty);
        ThePropertyManager.AddPropertyHandler(typeof(SkillInstanceProperty), OnSkillInstanceProperty);       
        ThePropertyManager.AddPropertyHandler(typeof(SkilledProperty), TheBuffAgent.OnSkilledProperty);
        ThePropertyManager.AddPropertyHandler(typeof(MoveSpeedProperty), OnMoveSpeedProperty);
        ThePropertyManager.AddPropertyHandler(typeof(AnimateSpeedProperty), OnAnimateSpeedProperty);
        ThePropertyManager.AddPropertyHandler(typeof(AttackProperty), OnAttackProperty);
        ThePropertyManager.AddPropertyHandler(typeof(HideVisibilityProperty), OnHideVisibilityProperty);
        ThePropertyManager.AddPropertyHandler(typeof(SiegePositionProperty), OnSiegePositionProperty);
        ThePropertyManager.AddPropertyHandler(typeof(SupplyProperty), OnSupplyProperty);
        ThePropertyManager.AddPropertyHandler(typeof(DestDegreeYProperty), OnDestRotUpdate);
        ThePropertyManager.AddPropertyHandler(typeof(OverTimeMoraleProperty), OnOverTimeMoraleProperty);
        ThePropertyManager.AddPropertyHandler(typeof(OverTimeHealthProperty), OnOverTimeHealthProperty);
        ThePropertyManager.AddPropertyHandler(typeof(FormationFeedbackProperty), OnFormationFeedbackProperty);
        ThePropertyManager.AddPropertyHandler(typeof(LifespanProperty), OnLifespanProperty);
        ThePropertyManager.AddPropertyHandler(typeof(StealthProperty), OnStealthProperty);
        ThePropertyManager.AddPropertyHandler(typeof(DamageProperty), OnDamageProperty);
        ThePropertyManager.AddPropertyHandler(typeof(VisionProperty), OnVisionProperty);
    }

    #region Property Event Handler
    /// <summary>
    /// Finds the PropertyManager and, if it already holds properties, returns without assigning any
    /// property fields or creating TheFormation. Otherwise it registers the property set in a fixed
    /// sequence and creates the Formation and skill agent, which most other members rely on.
    /// </summary>
    public void RegisterProperties()
    {
        //Register component
        ThePropertyManager = GetComponent(typeof(PropertyManager)) as PropertyManager;

        if (ThePropertyManager.Properties.Count > 0)
        {
            //Already init
            return;
        }

        ThePropertyManager.AddServerProperty(new Position48_Property());
        ThePropertyManager.AddServerProperty(new FormationOwnerProperty());
        ThePropertyManager.AddServerProperty(new FormationTargetProperty());
        _healthP = new HealthProperty();
        ThePropertyManager.AddServerProperty(_healthP);        
        EntityConfigP = new EntityConfigProperty();
        ThePropertyManager.AddServerProperty(EntityConfigP);

        _attackP = new AttackProperty();
        _moveP = new MoveSpeedProperty();
        ThePropertyManager.AddServerProperty(_attackP);
        ThePropertyManager.AddServerProperty(_moveP);
        _aniSpeedP = new AnimateSpeedProperty();
        ThePropertyManager.AddServerProperty(_aniSpeedP);

        ThePropertyManager.AddServerProperty(new DegreeYProperty());
        _destYRotProperty = new DestDegreeYProperty();
        ThePropertyManager.AddServerProperty(_destYRotProperty);
        TheSupplyP = new SupplyProperty();
        ThePropertyManager.AddServerProperty(TheSupplyP);
        
        _stateP = new ControlStateProperty();
        ThePropertyManager.AddServerProperty(_stateP);

        ThePropertyManager.AddServerProperty(new SiegePositionProperty());
         _visibilityProperty = new HideVisibilityProperty();
         ThePropertyManager.AddServerProperty(_visibilityProperty);


         // Formation and skill agent are built here rather than in Awake, so they exist only after
         // properties are registered; the skill agent is tied to the formation right away.
         TheFormation = new Formation(gameObject, this);

         TheSkillAgent = new FormationSkillAgent(gameObject, this);
         TheSkillAgent.RegisterToFormation(TheFormation);
         //Every formation can have 2 skills
         for (int i = 0; i < 2; i++)
         {
             //Needed to init skill with default
             var skillInitial = new SkillInstanceProperty();
             // Each of the two skill slots is registered with the manager and then given to the
             // skill agent to initialise.
             ThePropertyManager.AddServerProperty(skillInitial);
             //Needed to init skill
             TheSkillAgent.AddSkillInitially(skillInitial);
            
         }

         _hitEffectProperty = new SkilledProperty();
         ThePropertyManager.AddServerProperty(_hitEffectProperty);

         // Nine SkilledProperty slots are registered and handed to the buff agent, in addition to
         // the hit-effect slot above; RegisterPropertyEvent routes all SkilledProperty changes to
         // TheBuffAgent.OnSkilledProperty.
         for (int i = 0; i < 9; i++)
         {
             var skilled = new SkilledProperty();
             ThePropertyManager.AddServerProperty(skilled);
             TheBuffAgent.AddSkilledProperty(skilled);         
         }

         TheOTMoraleP = new OverTimeMoraleProperty();
         ThePropertyManager.AddServerProperty(TheOTMoraleP);
         TheOTHealthP = new OverTimeHealthProperty();
         ThePropertyManager.AddServerProperty(TheOTHealthP);

         TheFeedbackP = new FormationFeedbackProperty();
         ThePropertyManager.AddServerProperty(TheFeedbackP);

         _lifespanP = new LifespanProperty();
         ThePropertyManager.AddServerProperty(_lifespanP);

         _stealthP = new StealthProperty();
         ThePropertyManager.AddServerProperty(_stealthP);

         _damageP = new DamageProperty();
         ThePropertyManager.AddServerProperty(_damageP);

         _visionP = new VisionProperty();
         ThePropertyManager.AddServerProperty(_visionP);
    }

    /// <summary>
    /// Writes the effect mask and the skill id into the hit-effect property; the id is narrowed to
    /// ushort.
    /// </summary>
    public void PlaySkillHitEffect(SkillEffect se)
    {
        _hitEffectProperty.mEffectMask.Data = se.EffectMask;
        _hitEffectProperty.mSkillId.Data = (ushort)se.SkillId;
    }

    /// <summary>
    /// Client-side setup that runs when the entity config arrives. It loads the stats for the actor
    /// type, names the object, takes control and camera for the player's own units, sets up the
    /// navigation masks, the siege warning and the fog revealer, creates the health agent, sets
    /// squad size and radius, registers with the army and builds the aura display.
    /// </summary>
    public void OnEntityConfigProperty(NetProperty np)
    {
        GameUtil.Log("OnEntityConfigProperty type = " + np.GetType());
        EntityConfigProperty ecp = np as EntityConfigProperty;        
        if(onCreateEffects != null)
        {
            GameObject go = Instantiate(onCreateEffects) as GameObject;
            if(go != null)
            {
                go.transform.position = this.transform.position; 
            }
        }
               
        // The actor type travels as a byte and is converted back to the enum before the stats
        // lookup.
        ActorEnum at = (ActorEnum)ecp.mActorType.Data;

        TheFormationStats = FormationDataMB.Singleton.GetFormationStat(at); 

        // A Magic formation without WarningProjection only logs an error; ScaleWarningProjection
        // then returns early, and no warning is scaled.
        if(TheFormationStats.FormationType == FormationClass.Magic 
			&& WarningProjection == null)
		{
			Debug.LogError("Missing Warning Projection " + at);
		}
		
		
		
        name = TheFormation.TheArmy.CommanderName + "_" + at.ToString() + TheFormation.NetId;
        // Setting TheActorType also recomputes IsStaticFormation, writes the type back into the
        // config property and notifies the member spawner.
        TheActorType = at;

        // For the local player's army, the move target starts at the last spawn position if one is
        // stored, otherwise at the formation's own position. Non-building units also become the
        // only controlled formation and get the camera.
        if (TheFormation.TheArmy == ClientManager.Singleton.ArmyInControl)
        {
            if (TargetingManager.Singleton.LastSpawnPos != null)
            {
                TheFormationControl.targetPos = TargetingManager.Singleton.LastSpawnPos.Value;
            }
            else
            {
                TheFormationControl.targetPos = transform.position;
            }
			TheFormationControl.TheCombatData.isMovingToPlayerTarget	= true ; // For defense units to Move To The Player's Target position
            if (!IsStaticFormation)
            {
                ClientManager.Singleton.ClearFormationInControlList();
                ClientManager.Singleton.FormationInControl = TheFormation;
                ClientManager.Singleton.AddFormationInControl(TheFormation);

                if (TopDownCamera.UseTopDown)
                {
                    ClientCameraUI.Singleton.SetTopDownCamera(TheFormation.NetId);
                }
                else
                {
                    ClientCameraUI.Singleton.SetThirdPersonCamera(TheFormation.NetId);
                }
            }

            SetFormationOrientationMarkerColor(Color.green);
        }
        else
        {
            SetFormationOrientationMarkerColor(Color.red);
        }

        SameTeamInClient = TheFormation.TheArmy.TheTeam == ClientManager.Singleton.TeamInControl;
        // Flying formations may walk on every navigation layer with bridge cost 1, while ground
        // formations are limited to terrain and bridge layers. Warp snaps the agent to the current
        // position after the mask changes.
        if (TheFormationStats.TheTraits.HasFlying)
        {
            TheNavMeshAgent.walkableMask = GameUtil.GetNavigationLayerMask(NavigationLayerEnum.LE_ALL);
            TheNavMeshAgent.Warp(transform.position);
            TheNavMeshAgent.SetLayerCost((int)NavigationLayerEnum.LE_BRIDGE, 1f);
        }
        else
        {
            TheNavMeshAgent.walkableMask = GameUtil.GetNavigationLayerMask(NavigationLayerEnum.LE_TERRAIN) | GameUtil.GetNavigationLayerMask(NavigationLayerEnum.LE_BRIDGE);
            TheNavMeshAgent.Warp(transform.position);
        }
        
		if(TheFormationStats.FormationType == FormationClass.Magic)
		{
			ScaleWarningProjection(TheFormationStats.BlastRadius);
		}

        _fowRevealer = GetComponentInChildren<FOWRevealer>();
        if (_fowRevealer != null)
        {
            _fowRevealer.range.y = TheFormationStats.DetectionRange;
        }

        // The health agent is created only once, even if the config arrives again.
        if (TheHealthAgent == null)
        {
            TheHealthAgent = new HealthAgent(gameObject, _healthP, ThePortraitHudAgent);
        }

        CurrentSquadCount = TheFormationStats.SquadSize;
        LayoutOffset lo = TheFormationStats.FormationLayout.GetComponent<LayoutOffset>();
        if ( lo != null)
        {
            TheFormationLayout = lo;
            // SizeDetails is indexed by squad count minus one; for example, a full squad of 8
            // reads entry 7.
            TheFormation.FormationRadius = TheFormationLayout.SizeDetails[CurrentSquadCount - 1].FormationRadius;
        }
        else
        {
            Debug.LogError(TheActorType.ToString() + " Formation Layout not set!");
        }

        // Army registration comes after the stats, name and radius have been set above.
        TheFormation.RegisterUnitFormationWithArmy();

        InitAuraDisplay();
    }
	
	/// <summary>
	/// Creates the portrait only once, for non-building formations of the locally controlled army.
	/// It replaces the current HUD selection with this formation and then fills in the attack,
	/// speed, morale and health icons from the current values.
	/// </summary>
	public void SpawnPortrait()
	{
        if (ClientManager.Singleton.ArmyObjectInControl == TheArmyObject && ThePortraitHudAgent == null && !IsStaticFormation) //TheFormation.TheArmy is always my Army
        {
			ThePortraitHudAgent = FormationPortraitHUDAgentManager.Singleton.GetPortraitHUD (gameObject, _healthP);
            FormationPortraitHUDAgentManager.Singleton.ClearSelection();
            FormationPortraitHUDAgentManager.Singleton.AddSelection(ThePortraitHudAgent);	
			
            //Update Attack
            UpdateAttackBuff();
            //Update Speed
            UpdateSpeedBuff();
            //Update Status
            ThePortraitHudAgent.TheTopLeftUnitConfig.UpdateBuffIcon(FormationBuffEnum.Moral, (FormationBuffOption)TheOTMoraleP.mMorale.Data);
            // The over-time properties store a FormationBuffOption as a byte, so casting the byte
            // back restores the icon state.
            ThePortraitHudAgent.TheTopLeftUnitConfig.UpdateBuffIcon(FormationBuffEnum.HP, (FormationBuffOption)TheOTHealthP.mHealth.Data);
		}
	}
	
    public const float SCOUT_VISION_MULTIPLIER = 1.5f;

    void SetFormationOrientationMarkerColor(Color color)
    {
    }

    /// <summary>
    /// Chooses between four cases: a teammate's army, the player's own army when selected, the
    /// player's own army when not selected, and an enemy. The health bar colour is set for each
    /// case.
    /// </summary>
    public void UpdateFormationOrientationColor(bool selected)
    {
        if (TheFormation.GetTeam() == ClientManager.Singleton.TeamInControl)
        {
            // this team
            if (TheFormation.TheArmy != ClientManager.Singleton.ArmyInControl)
            {
                // this team , but dont control this army
                SetFormationOrientationMarkerColor(Color.blue);
                TheHealthAgent.UpdateColor(UnitSelectionColor.TEAMMATE);
            }
            else
            {
                if (selected)
                {
                    // color for selected already
                    SetFormationOrientationMarkerColor(Color.yellow);
                    TheHealthAgent.UpdateColor(UnitSelectionColor.SELECTED);
                }
                else
                {
                    // army of this player but not selected
                    SetFormationOrientationMarkerColor(Color.green);
                    TheHealthAgent.UpdateColor(UnitSelectionColor.OWNER);
                }
            }
        }
        else
        {
            // enemy
            SetFormationOrientationMarkerColor(Color.red);
            TheHealthAgent.UpdateColor(UnitSelectionColor.ENEMY);
        }
    }

    /// <summary>
    /// Client handler. It does nothing until stats are loaded and the squad size is nonzero. Zero
    /// or negative health runs the client death path; otherwise the squad count is recomputed from
    /// the health fraction, and the member layout and radius are resized.
    /// </summary>
    public void OnHealthProperty(NetProperty np)
    {
        // since we have TheHealthAgent in Update (), we can update the health bar alr

        if (TheFormationStats == null)
        {
            return;
        }

        if (TheFormationStats.SquadSize == 0)
        {
            // not initialised
            return;
        }

        HealthProperty hp = np as HealthProperty;

        if (hp.mCurrentHealth.Data <= 0) ///When formation is dead
        {
             // The client death path runs before the squad count is set to zero.
             ClientOnFormationDeath();

			CurrentSquadCount =0 ;
        }
        else
        {
            if (TheFormationControl != null && TheFormationControl.TheMemSpawner != null)
            {
                // Squad count is the ceiling of the health fraction times the squad size. For
                // example, 350 of 1000 health with a squad of 10 gives 3.5, which becomes 4, so a
                // unit disappears only when its full share of health is gone.
                CurrentSquadCount = (int)System.Math.Ceiling(_healthP.mCurrentHealth.Data / _healthP.mMaxHealth.Data * TheFormationStats.SquadSize);
                if( CurrentSquadCount == 0 || CurrentSquadCount > TheFormationStats.SquadSize)
                {
                    // A count of zero or a count above the squad size is only logged; processing
                    // continues with that count.
                    Debug.LogError("CurrentSquadCount has error " + CurrentSquadCount);
                    Debug.LogError("_healthP.mCurrentHealth.Data " + _healthP.mCurrentHealth.Data);
                    Debug.LogError("_healthP.mMaxHealth.Data " + _healthP.mMaxHealth.Data);
                    Debug.LogError("TheFormationStats.SquadSize) " + TheFormationStats.SquadSize);
                }
				
                // Attrition first adjusts the member count, then the spawner recomputes offsets
                // for the surviving members, and the radius is updated last.
                TheFormationControl.HandleUnitAttrition(CurrentSquadCount);

                var memSpawner = TheFormationControl.TheMemSpawner;
                memSpawner.UpdateFormationOffset();

                if (TheFormationLayout != null)
                {
                    TheFormation.FormationRadius = TheFormationLayout.SizeDetails[CurrentSquadCount - 1].FormationRadius;
                }
            }
        }
    }

    /// <summary>
    /// Two death paths. A formation with a finite lifespan plays the unsummon effect and removes
    /// all its members at once. A regular formation runs attrition down to zero and clears its
    /// combat flags. Both then recycle the health agent, tell the client manager about friendly
    /// losses, mark the formation dead and deregister it.
    /// </summary>
    private void ClientOnFormationDeath()
    {
        TheFormation.UpdateTargetFormation(null);

        if (_lifespan != float.PositiveInfinity)
        {
            if (UnsummonEffect != null)
            {
                GameObject unsummon = VisualEffectManager.Singleton.GetVisualEffect(UnsummonEffect);
                unsummon.transform.position = gameObject.transform.position;
                VisualEffectManager.Singleton.EnableEffect(unsummon, true);
            }
            List<Member> mbs = TheFormationControl.TheMemSpawner.AllMembers;
            for (int i = 0; i < mbs.Count; ++i)
            {
                // Each member in AllMembers is passed to RemoveDeadUnit, so the summoned units
                // vanish without the normal attrition path.
                TheFormationControl.TheMemSpawner.RemoveDeadUnit(mbs[i]);
            }
        }
        else
        {
            // Attrition to zero removes the remaining members through the normal path.
            TheFormationControl.HandleUnitAttrition(0);

            //Stop combat pain
            TheFormationControl.TheCombatData.InCloseCombat = false;
            TheFormationControl.TheCombatData.IsEngagedByMelee = false;
            TheFormationControl.TheCombatData.IsEngagedByRange = false;
        }

        //the HP agent has to be cleaned up in this one, dont go into subclass.
        TheHealthAgent.RecycleMe();

        // Only deaths on the locally controlled team are reported to the client manager.
        if (TheFormation.GetTeam() == ClientManager.Singleton.TeamInControl)
        {
            ClientManager.Singleton.OnFriendlyFormationDeath(TheFormation);
        }
        // The formation is marked dead before OnDeath, target-list cleanup and deregistration run.
        TheFormation.IsDead = true;
        TheFormation.OnDeath();

        //notify this formation being target need to remove this formation as target.
        TheFormationControl.RemoveSelfFromTargetAttackerList();

        TheFormation.DeregisterClient();
    }
    #region Public Methods
    /// <summary>
    /// Ignores the incoming property and reads the cached _aniSpeedP, which is the same instance
    /// registered in RegisterProperties.
    /// </summary>
    public void OnAnimateSpeedProperty(NetProperty np)
    {
        TheFormation.TheClientMemSpawner.UpdateMovementAnimationSpeed(_aniSpeedP);
    }

    /// <summary>
    /// Passes the new speed to the member spawner and then refreshes the portrait's speed icon.
    /// </summary>
    public void OnMoveSpeedProperty(NetProperty np)
    {
        MoveSpeedProperty mp = np as MoveSpeedProperty;

        TheFormation.TheClientMemSpawner.UpdateMovementSpeed(mp.mSpeed.Data);
        UpdateSpeedBuff();
    }
    
    #endregion

    /// <summary>
    /// Applies only to formations outside the local team, compared by team key, so the player's own
    /// team is never hidden. Invisible formations start the delayed hide coroutine and lose their
    /// health panel at once. Visible ones cancel a pending hide and restore visuals, effect marker,
    /// icon and health panel.
    /// </summary>
    public void OnHideVisibilityProperty(NetProperty np)
    {
        if (ClientManager.Singleton.TheTeamBaseId != TheFormation.GetTeam().TeamKey)
        {
            if (!_visibilityProperty.IsVisible())
            {
                StartCoroutine("ClientHideUnit");
                TheHealthAgent.SetPanelActive(false);
            }
            else
            {
                // StopCoroutine by name cancels a hide that is still waiting out its one-second
                // delay, so a formation that reappears quickly is not hidden afterwards.
                StopCoroutine("ClientHideUnit");
                TheHealthAgent.SetPanelActive(true);
                TheFormationControl.ToggleFormationVisuals(true);
                VisualEffectManager.Singleton.EnableEffect(EffectMarker, true);
                if (TheFormationIcon != null)
                {
                    TheFormationIcon.gameObject.SetActive(true);
                }
                // The stealth shader is reverted only when the formation is neither stealthed nor
                // in any tall grass.
                if (!_stealthP.mIsStealth.Data && TheFormation.TallGrassTerrainID.Count == 0)
                {
                    UnitShaderCentre.RevertStealth(TheFormation);
                }
                DisplayStealthStatusEffect(_stealthP.mIsStealth.Data);
            }
        }
    }

    /// <summary>
    /// Applies the stealth shader first, waits one second, and then hides visuals, effect marker,
    /// icon, selection highlight and stealth status effect.
    /// </summary>
    IEnumerator ClientHideUnit()
    {
		UnitShaderCentre.ApplyStealth(TheFormation);
        if (_stealthP.mIsStealth.Data)
        {
            DisplayStealthStatusEffect(true);
        }
        yield return new WaitForSeconds(1f);

        TheFormationControl.ToggleFormationVisuals(false);
        VisualEffectManager.Singleton.EnableEffect(EffectMarker, false);
        if (TheFormationIcon != null)
        {
            TheFormationIcon.gameObject.SetActive(false);
        }
        ClearHighlight();
        DisplayStealthStatusEffect(false);
    }

    public void OnDestRotUpdate(NetProperty np) { }

    #region Formation Type Configuration
    /// <summary>
    /// Setting this has side effects: it recomputes IsStaticFormation from the actor type and calls
    /// ConfigActorType, which writes the value into the entity config property.
    /// </summary>
    public ActorEnum TheActorType
    {
        get
        {
            return _actorType;
        }
        set
        {
            _actorType = value;
            IsStaticFormation = CardBase.IsBuildingActor(_actorType);
            ConfigActorType();
        }
    }

    /// <summary>
    /// True for building actors. Static formations skip morale damage and morale recovery,
    /// portraits and the bar button, and do not take over control or the camera.
    /// </summary>
    internal bool IsStaticFormation { get; set; }

    /// <summary>
    /// Stores the actor type as a byte in the entity config property. For a non-null type, it also
    /// passes the type to the member spawner on this GameObject, if there is one.
    /// </summary>
    private void ConfigActorType()
    {
        EntityConfigP.mActorType.Data = (byte)TheActorType;

        if (TheActorType != ActorEnum.Null)
        {
            FormationMemSpawner fms = GetComponent(typeof(FormationMemSpawner)) as FormationMemSpawner;
            if (fms != null)
            {
                fms.OnEntityConfigProperty(TheActorType);
            }
        }
    }
    #endregion
    #region Formation Relation

    /// <summary>
    /// This method only to be called on the server
    /// </summary>
    /// <param name="armyGo"></param>
    public void SetFormationOwner(GameObject armyGo)
    {
        // Stores the army's net id in the owner property, resolves the army's configurator through
        // the net entity system, registers with it, and then refreshes the name on every label
        // agent that exists.
        FormationOwnerProperty fop = ThePropertyManager.GetProperty(typeof(FormationOwnerProperty)) as FormationOwnerProperty;
        fop.mOwner.Data = NetUtil.GetNetId(armyGo);
        var netObjInfo = NetEntitySystem.Singleton.GetNetEntityInfo(fop.mOwner.Data);
        TheFormation.RegisterWithArmy(netObjInfo.TheConfigurator as ArmyPropertyConfigurator);
        if (TheHealthAgent != null)
        {
            TheHealthAgent.OnNameUpdate();
        }
        if (TheHealthLabelTopLeft != null)
        {
            TheHealthLabelTopLeft.OnNameUpdate();
        }
        if (ThePortraitHudAgent != null) 
        {
            ThePortraitHudAgent.UpdateName();
        }
    }

    /// <summary>
    /// Client side of the owner property: it resolves the army, registers with it, and keeps the
    /// army's GameObject for the portrait and engagement checks.
    /// </summary>
    public void OnFormationOwnerProperty(NetProperty np)
    {
        FormationOwnerProperty fop = np as FormationOwnerProperty;
        int armyId = fop.mOwner.Data;

        NetObjectInfo noi = NetEntitySystem.Singleton.GetNetEntityInfo(armyId);
        TheFormation.RegisterWithArmy(noi.TheConfigurator as ArmyPropertyConfigurator);
        TheArmyObject = noi.TheObject; //use this in the Engagement Logic

    }
    #endregion

    #region Formation Engagement
    /// <summary>
    /// To be called by the server's formation only.
    /// </summary>
    /// <param name="targetFormation"></param>
    public void SetFormationTarget(Formation targetFormation, bool isMeleeTarget)
    {
        // The target's net id is stored as a short. A null target writes 0, which clients read as
        // having no target; in that case mIsMeleeTarget keeps its previous value.
        FormationTargetProperty ftp = ThePropertyManager.GetProperty(typeof(FormationTargetProperty)) as FormationTargetProperty;


        // for now we only pay attention to the target yanked in
        if (targetFormation != null)
        {
            ftp.mTargetFormationId.Data = (short)targetFormation.NetId; 
            ftp.mIsMeleeTarget.Data = isMeleeTarget;  
        }
        else
        {
            ftp.mTargetFormationId.Data = 0;
        }
    }

    /// <summary>
    /// Passes the property to the formation control first. Id 0 clears melee engagement, a melee
    /// target sets it, and a non-melee target leaves the flag unchanged.
    /// </summary>
    public void OnFormationTargetProperty(NetProperty np)
    {
        FormationTargetProperty ftp = np as FormationTargetProperty;

        TheFormationControl.OnFormationTargetProperty(ftp);
        if (ftp.mTargetFormationId.Data == 0)
        {
            TheFormation.IsMeleeEngaged = false;
        }
        else if (ftp.mIsMeleeTarget.Data)
        {
            TheFormation.IsMeleeEngaged = true;
        }
        
        // An attacked notification is raised only when the target id resolves to an entity and the
        // cooldown is at zero. The cooldown is then set to 100 seconds and counted down in the
        // client branch of Update.
        if (IngameNotification.Singleton != null)
        {
            NetObjectInfo noi = NetEntitySystem.Singleton.GetNetEntityInfo((int)ftp.mTargetFormationId.Data);
            if (noi != null && _clientNotificationCD == 0f)
            {
                _clientNotificationCD = 100f;
                FormationPropertyConfigurator formationProperty = noi.TheConfigurator as FormationPropertyConfigurator;
                IngameNotification.Singleton.NotifyFormationAttacked(this, formationProperty);
            }   
        }
    }
    #endregion

    #region Formation Stats

    /// <summary>
    /// Have to be called from the server!
    /// </summary>
    public void DeductHealth(Formation attacker, float damage, Army army, bool isCritical)
    {
        // Eliminated formations ignore further damage.
        if (TheFormation.IsEliminated())
        {
            return;
        }

        // The damage is scaled by morale: the factor is 1 + (100 - morale) / 50. For example, 20
        // damage becomes 20 at 100 morale, 40 at 50 morale and 60 at 0 morale. The result is never
        // below 1.
        float finalDamageMultiplier = damage;
        
        float moraleDilution = _notificationRefreshTime - _healthP.mMorale.Data;
        finalDamageMultiplier *= 1f + (moraleDilution / 50f);

        finalDamageMultiplier = Mathf.Max(finalDamageMultiplier, 1f);

        float remain = _healthP.mCurrentHealth.Data - finalDamageMultiplier;

        if (remain <= 0)
        {
            // A killing hit records the whole multiplied damage, cast to short, before health and
            // squad count are set to zero and the server death path runs.
            SetDamageProperty((short)finalDamageMultiplier, isCritical);

            _healthP.mCurrentHealth.Data = 0;
            CurrentSquadCount = 0;

            ServerOnFormationDeath(attacker, true);
            TheFormation.DieToPlayer(army);
        }
        else
        {
            // A non-lethal hit records the difference of the health values truncated to short. For
            // example, going from 123.7 to 80.2 health records 123 - 80 = 43.
            SetDamageProperty((short)((short)_healthP.mCurrentHealth.Data - (short)remain), isCritical);

            _healthP.mCurrentHealth.Data = remain;
            // The squad count is recomputed as ceil(remain / max * squad size), but it is only
            // ever lowered here. The number of units lost goes to ServerOnMemberDeath, and the
            // radius is updated to the new size.
            int newCurrentSquadCount = (int)System.Math.Ceiling(remain / _healthP.mMaxHealth.Data * TheFormationStats.SquadSize);
            
            if (CurrentSquadCount > newCurrentSquadCount)
            {
                ServerOnMemberDeath(CurrentSquadCount - newCurrentSquadCount, attacker);

                CurrentSquadCount = newCurrentSquadCount;

                if (TheFormationLayout != null)
                {
                    TheFormation.FormationRadius = TheFormationLayout.SizeDetails[CurrentSquadCount - 1].FormationRadius;
                }
            }

            ServerOnHealthChange();
        }
    }

    /// <summary>
    /// Only an attacker that is still alive and has the Convert trait benefits. The restore runs as
    /// a coroutine on the attacker's own component and flags Convert feedback on it.
    /// </summary>
    private void ServerOnMemberDeath(int count, Formation attacker)
    {
        if (attacker == null)
        {
            return;
        }

        FormationPropertyConfigurator attackerProperty = attacker.PConfig;

        if (attackerProperty != null && !attacker.IsEliminated() && attackerProperty.TheFormationStats.TheTraits.HasConvert)
        {
            attackerProperty.StartCoroutine(attackerProperty.RestoreMember(count)); //Dirty trick to run coroutine on a general class
            attacker.PConfig.SetFormationFeedback(FormationFeedbackEnum.Convert);
        }
    }

    /// <summary>
    /// nasty hack to allow lifesteal to work properly
    /// </summary>
    /// <param name="count"></param>
    /// <returns></returns>
    public IEnumerator RestoreMember(int count)
    {
        yield return null; 

        if (_healthP.mCurrentHealth.Data <= 0f)
        {
            yield break;
        }

        float value = _healthP.mCurrentHealth.Data;
        if (CurrentSquadCount + count >= TheFormationStats.SquadSize)
        {
            _healthP.mCurrentHealth.Data = _healthP.mMaxHealth.Data;
            CurrentSquadCount = TheFormationStats.SquadSize;
        }
        else
        {
            _healthP.mCurrentHealth.Data += (count * _healthP.mMaxHealth.Data / TheFormationStats.SquadSize);
            CurrentSquadCount += count;
        }

        // The old health minus the new health is negative here, so the damage property receives a
        // negative amount for the restore.
        SetDamageProperty((short)(value - _healthP.mCurrentHealth.Data), false);

        if (TheFormationLayout != null)
        {
            TheFormation.FormationRadius = TheFormationLayout.SizeDetails[CurrentSquadCount - 1].FormationRadius;
        }

        ServerOnHealthChange();
    }
    /// <summary>
    /// Restore the value
    /// </summary>
    /// <param name="health"></param>
    public void RestoreHealth(float health)
    {
        if (health <= 0f)
        {
            return;
        }

        if (TheBuffAgent.CanHeal())
        {
            float value = _healthP.mCurrentHealth.Data;
            _healthP.mCurrentHealth.Data += health;

            if (_healthP.mCurrentHealth.Data > _healthP.mMaxHealth.Data)
            {
                _healthP.mCurrentHealth.Data = _healthP.mMaxHealth.Data;
            }

			CurrentSquadCount = (int)System.Math.Ceiling(_healthP.mCurrentHealth.Data / _healthP.mMaxHealth.Data * TheFormationStats.SquadSize);
            if (TheFormationLayout != null)
            {
                TheFormation.FormationRadius = TheFormationLayout.SizeDetails[CurrentSquadCount - 1].FormationRadius;
            }

            ServerOnHealthChange();
            SetDamageProperty((short)(value - _healthP.mCurrentHealth.Data), false);
        }
        else
        {
            SetFormationFeedback(FormationFeedbackEnum.Heal_Negate);
        }
    }

    #region Attack
    /// <summary>
    /// Called by the external system, such as the server to set the attack status of this Formation's various property configurator.
    /// 
    /// </summary>
    /// <returns></returns>
    public float GetTotalAttack()
    {
        float total = _attackP.mDamage.Data;

        if (TheBuffAgent.AttackBonusPerPMH > 0f)
        {
            int pmh = (int)((1f - _healthP.mCurrentHealth.Data / _healthP.mMaxHealth.Data) * _notificationRefreshTime);
            total += _attackP.mDamage.Data * TheBuffAgent.AttackBonusPerPMH * pmh;
        }
        total *= _healthP.mMorale.Data / 100;

        return total;
   }

    /// <summary>
    /// Rebuilds the derived stats from the base stats and the current buffs: attack damage, max
    /// health, attack speed, move speed and acceleration, size cost and vision.
    /// </summary>
    public void UpdateAllStatsFromBuff()
    {
        UpdateAttackStats();

        // assign health.
        float healthRatio = _healthP.mCurrentHealth.Data / _healthP.mMaxHealth.Data;
        // Max health is the base health times 100, times the buff ratio, plus the buff gain.
        // Current health keeps the same fraction: half health stays half health after max health
        // changes, for example 600 of a new 1200.
        _healthP.mMaxHealth.Data = TheFormationStats.Health * 100 * TheBuffAgent.HealthRatio + TheBuffAgent.HealthGain;
        if (healthRatio == 1f)
        {
            _healthP.mCurrentHealth.Data = _healthP.mMaxHealth.Data;
        }
        _healthP.mCurrentHealth.Data = healthRatio * _healthP.mMaxHealth.Data;

        // When attack speed scales with missing health, every percent missing adds
        // AttackSpeedPerPMH on top of the buff ratio; the same formula runs in
        // ServerOnHealthChange.
        if (TheBuffAgent.AttackSpeedPerPMH > 0f)
        {
            int pmh = (int)((1f - _healthP.mCurrentHealth.Data / _healthP.mMaxHealth.Data) * _notificationRefreshTime);
            _attackP.mSpeed.Data = TheBuffAgent.AttackSpeedRatio + TheBuffAgent.AttackSpeedPerPMH * pmh;
        }
        else
        {
            _attackP.mSpeed.Data = TheBuffAgent.AttackSpeedRatio;
        }

        if (TheNavMeshAgent != null)
        {
            float speed = (TheFormationStats.MoveSpeed + TheBuffAgent.MoveSpeedGain) * TheBuffAgent.MoveSpeedRatio;
            _moveP.mSpeed.Data = speed;
            TheNavMeshAgent.speed = speed;
            // Acceleration is kept at 30 times the speed, so the agent reaches full speed in about
            // a thirtieth of a second.
            TheNavMeshAgent.acceleration = 30f * speed;
        }

        if (SummonCardTask != null)
        {
            // The size cost is the card's locked mana divided by 100 plus the buff gain.
            TheFormation.AssociatedSizeCost = SummonCardTask.ManaLockValue / 100 + TheBuffAgent.SizeCostGain;
        }

        _visionP.mVisionRange.Data = TheFormationStats.DetectionRange * TheBuffAgent.VisionRangeRatio;
    }

    /// <summary>
    /// Starts from the base damage. Wolfkin formations add one per other wolfkin in the army, and
    /// then the buff ratio and gain apply. For example, base 10 with 3 wolfkins gives 12, and a
    /// ratio of 1.5 with a gain of 2 gives 20.
    /// </summary>
    private void UpdateAttackStats()
    {
        _attackP.mDamage.Data = TheFormationStats.AttackDamage;
        if (TheFormationStats.TheTraits.IsWolfkin)
        {
            // someone is killed. increase the attack damage
            _attackP.mDamage.Data += TheFormation.TheArmy.Wolfkins.Count - 1;
        }
        _attackP.mDamage.Data = _attackP.mDamage.Data * TheBuffAgent.AttackDamageRatio + TheBuffAgent.AttackDamageGain;
    }

    /// <summary>
    /// Called after every server-side health change. It changes attack speed only for formations
    /// whose attack speed scales with missing health.
    /// </summary>
    public void ServerOnHealthChange()
    {
        if (TheBuffAgent.AttackSpeedPerPMH > 0f)
        {
            int pmh = (int)((1f - _healthP.mCurrentHealth.Data / _healthP.mMaxHealth.Data) * _notificationRefreshTime);
            _attackP.mSpeed.Data = TheBuffAgent.AttackSpeedRatio + TheBuffAgent.AttackSpeedPerPMH * pmh;
        }
    }
    #endregion

    /// <summary>
    /// Copies the buff agent's control mask into the replicated state. Any bits added by
    /// SetLossOfControl are replaced. If the formation can no longer use skills, any cast in
    /// progress is interrupted.
    /// </summary>
    public void UpdateStateMaskFromBuff()
    {
        _stateP.mStateMask.Data = TheBuffAgent.StateMask;

		if(!TheFormation.CanUseSkill())
		{
			TheSkillAgent.DisruptCasting();
		}
	}
        
    /// <summary>
    /// When a skill reaches the Cast status, the client hides the movement indicator and plays the
    /// skill's visual effect on every living member.
    /// </summary>
    public void OnSkillInstanceProperty(NetProperty np)
    {        
        SkillInstanceProperty skillProperty = np as SkillInstanceProperty;

        if (skillProperty.mSkillStatus.Data == (byte)SkillStatus.Cast)
        {
            TheFormationControl.CancelMovementIndication();

            // skill effect
            var members = TheFormation.TheClientMemSpawner.MembersAlive;
            for (int i = 0; i < members.Count; ++i)
            {
                CardHand.Singleton.DisplaySkillVisualEffect(skillProperty, members[i].gameObject);
            }
        }
    }

    /// <summary>
    /// To be called during the Awake, if the son's property need to know the initial stat.
    /// Both the client and the server should have already been configured the Entity Configurator
    /// </summary>
    internal void LoadInitialStat(Vector3 position)
    {
        var stat = FormationDataMB.Singleton.GetFormationStat(TheActorType);

        TheFormationStats = stat;
        _healthP.mMaxHealth.Data = stat.Health * 100; //Really early implementation
        _healthP.mCurrentHealth.Data = _healthP.mMaxHealth.Data;
        _healthP.mMorale.Data = 100f;
        UpdateAttackStats();
        _attackP.mMeleeRange.Data = stat.MeleeAttackRange;
        _attackP.mRangeRange.Data = stat.RangeAttackRange;
        _attackP.mSpeed.Data = 1;
        CurrentSquadCount = stat.SquadSize;

        if (TheNavMeshAgent != null)
        {
            TheNavMeshAgent.speed = stat.MoveSpeed;
            TheNavMeshAgent.acceleration = 30f * stat.MoveSpeed;
        }
        _moveP.mSpeed.Data = stat.MoveSpeed;
        
        TheNavMeshAgent.enabled = true;
        if (TheFormationStats.TheTraits.HasFlying)
        {
            TheNavMeshAgent.walkableMask = GameUtil.GetNavigationLayerMask(NavigationLayerEnum.LE_ALL);
            TheNavMeshAgent.Warp(position);
            TheNavMeshAgent.SetLayerCost((int)NavigationLayerEnum.LE_BRIDGE, 1f);
        }
        else
        {
            TheNavMeshAgent.walkableMask = GameUtil.GetNavigationLayerMask(NavigationLayerEnum.LE_TERRAIN) | GameUtil.GetNavigationLayerMask(NavigationLayerEnum.LE_BRIDGE);
            TheNavMeshAgent.Warp(position);
        }
        // The combat behaviour depends on the stats loaded just above.
        AssignFormationTypeBehavior();

        LayoutOffset lo = TheFormationStats.FormationLayout.GetComponent<LayoutOffset>();
        if (lo != null)
        {
            TheFormationLayout = lo;
            TheFormation.FormationRadius = TheFormationLayout.SizeDetails[CurrentSquadCount-1].FormationRadius;
        }
        else
        {
            Debug.LogError(TheActorType.ToString() + " Formation Layout not set!");
        }

        _stealthP.mIsStealth.Data = false;

        _visionP.mVisionRange.Data = TheFormationStats.DetectionRange;

        // A wolfkin registers with its army first, so that the attack update of every wolfkin in
        // the army counts this formation.
        if (TheFormationStats.TheTraits.IsWolfkin)
        {
            TheFormation.RegisterAsWolfkin();
            UpdateWolfkinsAttack();
        }
    }

    /// <summary>
    /// Maps the formation class to its combat behaviour, with Magic using the siege behaviour. Any
    /// other class leaves the current behaviour unchanged.
    /// </summary>
    private void AssignFormationTypeBehavior()
    {
        switch (TheFormationStats.FormationType)
        {
            case FormationClass.Melee:
                TheFormation.TheFormationCombatBehavior = new MeleeTypeBehavior(TheFormation);
                break;
            case FormationClass.Range:
                TheFormation.TheFormationCombatBehavior = new RangeTypeBehavior(TheFormation);
                break;
            case FormationClass.Magic:
                TheFormation.TheFormationCombatBehavior = new SiegeTypeBehavior(TheFormation);
                break;
            case FormationClass.Mount:
                TheFormation.TheFormationCombatBehavior = new MountTypeBehavior(TheFormation);
                break;
        }
    }
    #endregion

    #region Formation Siege

    /// <summary>
    /// Only Magic formations write a siege target; all others ignore the call, and CancelSiege has
    /// the same guard.
    /// </summary>
    public void SiegePosition(Vector3 position)
    {
        if (TheFormationStats.FormationType == FormationClass.Magic)
        {
            SiegePositionProperty property = ThePropertyManager.GetProperty(typeof(SiegePositionProperty)) as SiegePositionProperty;
            property.mIsValid.Data = true;
            property.mPosition.Data = position;
        }
    }

    public void CancelSiege()
    {
        if (TheFormationStats.FormationType == FormationClass.Magic)
        {
            SiegePositionProperty property = ThePropertyManager.GetProperty(typeof(SiegePositionProperty)) as SiegePositionProperty;
            property.mIsValid.Data = false;
        }
    }

    #endregion

    /// <summary>
    /// Builds a multi-line debug summary of health, attack values, squad size, and the id and
    /// status of each skill.
    /// </summary>
    internal string GetToolTip()
    {

        string s = string.Empty;
        s += "Hp:" + _healthP.mCurrentHealth.Data.ToString() + "/" + _healthP.mMaxHealth.Data.ToString() + "\n";
        s += "AttackDamage:" + _attackP.mDamage.Data.ToString() + "\n";
        s += "MeleeAttackRange:" + _attackP.mMeleeRange.Data.ToString() + "\n";
        s += "AttackSpeed:" + _attackP.mSpeed.Data.ToString() + "\n";
        s += "SquaredSize:" + TheFormationStats.SquadSize + "\n";

        for (int i = 0; i < TheSkillAgent.AllMySkills.Count; ++i)
        {
            s += "Skill:" + TheSkillAgent.AllMySkills[i].mSkillId.Data + (SkillStatus)TheSkillAgent.AllMySkills[i].mSkillStatus.Data + "\n";
        }
        return s;
    }
    #endregion

    public float CurrentHealth
    {
        get 
        { 
            return _healthP.mCurrentHealth.Data; 
        }
    }

	public float MaxHealth
    {
        get 
        { 
            return _healthP.mMaxHealth.Data; 
        }
    }
    // called by FormationControl

    /// <summary>
    /// To be called by Server's Entity's PropertyCOnfigurator
    /// </summary>
    /// <returns></returns>
    public AttackProperty GetAttackProperty()
    {
        return _attackP;
    }

    public byte StateMask 
    {
        get 
        {
            return _stateP.mStateMask.Data;
        }
    }
    /// <summary>
    /// Called by the Server's side's skill cast if there are a different kind of effect
    /// </summary>
    /// <param name="controlMask"></param>
    public void SetLossOfControl(ControlMask controlMask)
    {
        _stateP.mStateMask.Data |= (byte)controlMask;
    }
    #region Server Call

    /// <summary>
    /// Killy unit
    /// </summary>
    public void KillUnits(Formation attacker, int numberToKill, Army player, bool deductTeamHealth = true)
    {
        if (TheFormation.IsEliminated())
        {
            return;
        }

        CurrentSquadCount -= numberToKill;
        if (CurrentSquadCount <= 0)
        {
            _healthP.mCurrentHealth.Data = 0;
            CurrentSquadCount = 0;
            
            ServerOnFormationDeath(attacker, deductTeamHealth);
            TheFormation.DieToPlayer(player);
        }
        else
        {
            float before = _healthP.mCurrentHealth.Data;

            _healthP.mCurrentHealth.Data = (CurrentSquadCount * 1f / TheFormationStats.SquadSize) * _healthP.mMaxHealth.Data;
            SetDamageProperty((short)(before - _healthP.mCurrentHealth.Data), false);
            ServerOnHealthChange();

            if (TheFormationLayout != null)
            {
                TheFormation.FormationRadius = TheFormationLayout.SizeDetails[CurrentSquadCount - 1].FormationRadius;
            }
        }
    }
    #endregion

    #region Property Event

    /// <summary>
    /// Refreshes the portrait's attack icon and passes the new attack speed to each member's effect
    /// manager, skipping null members and members without an effect manager.
    /// </summary>
    public void OnAttackProperty(NetProperty np)
    {
        UpdateAttackBuff();
        // dirty
        if (TheFormationMemSpawner != null)
        {
            for (int i = 0; i < TheFormationMemSpawner.AllMembers.Count; ++i)
            {
                if (TheFormationMemSpawner.AllMembers[i] != null && TheFormationMemSpawner.AllMembers[i].TheEffectManager != null)
                {
                    TheFormationMemSpawner.AllMembers[i].TheEffectManager.CurrentAttSpeed = _attackP.mSpeed.Data;
                }
            }
        }
    }

    /// <summary>
    /// Compares effective attack, damage times speed, with the base damage. For example, damage 10
    /// at speed 1.2 is 12, which is above a base of 10, so it shows the up icon. Exact equality
    /// shows no buff.
    /// </summary>
    private void UpdateAttackBuff()
    {
        if (ThePortraitHudAgent == null)
        {
            return;
        }

        if (_attackP.mDamage.Data * _attackP.mSpeed.Data > TheFormationStats.AttackDamage)
        {
            ThePortraitHudAgent.TheTopLeftUnitConfig.UpdateBuffIcon(FormationBuffEnum.Attack, FormationBuffOption.UpBuff);
        }
        else if (_attackP.mDamage.Data * _attackP.mSpeed.Data == TheFormationStats.AttackDamage)
        {
            ThePortraitHudAgent.TheTopLeftUnitConfig.UpdateBuffIcon(FormationBuffEnum.Attack, FormationBuffOption.NoBuff);
        }
        else
        {
            ThePortraitHudAgent.TheTopLeftUnitConfig.UpdateBuffIcon(FormationBuffEnum.Attack, FormationBuffOption.DownBuff);
        }
    }

    /// <summary>
    /// Compares the replicated move speed with the base move speed using exact float equality, so
    /// any tiny difference shows as a buff or a debuff.
    /// </summary>
    private void UpdateSpeedBuff()
    {
        if (ThePortraitHudAgent == null)
        {
            return;
        }

        if (_moveP.mSpeed.Data > TheFormationStats.MoveSpeed)
        {
            ThePortraitHudAgent.TheTopLeftUnitConfig.UpdateBuffIcon(FormationBuffEnum.Move, FormationBuffOption.UpBuff);
        }
        else if (_moveP.mSpeed.Data == TheFormationStats.MoveSpeed)
        {
            ThePortraitHudAgent.TheTopLeftUnitConfig.UpdateBuffIcon(FormationBuffEnum.Move, FormationBuffOption.NoBuff);
        }
        else
        {
            ThePortraitHudAgent.TheTopLeftUnitConfig.UpdateBuffIcon(FormationBuffEnum.Move, FormationBuffOption.DownBuff);
        }
    }

    public void UpdateSupply(int sup)
    {
        // Supply is stored as a single byte.
        TheSupplyP.mSupply.Data = (byte)sup;
    }

    public void OnSupplyProperty(NetProperty np)
    {
        if (TheHealthAgent != null)
        {
            TheHealthAgent.UpdateSupply(TheSupplyP.mSupply.Data);
        }
    }
    #endregion

    #endregion

    #region Private Method

    void  OnDestroy()
    {
        FormationPortraitHUDAgentManager.OnSelectiveActiveStateChange -= OnSelectiveActiveStateChanged;
    }

    #endregion
    #region Visibility

    public void SetVisibility(bool visibility)
    {
        // Updates the cached sight parameters too, so GetSightParam reflects the change within the
        // same frame.
        _visibilityProperty.SetVisible(visibility);
        sightParams.IsVisible = visibility;
    }
    public bool GetVisibilityData()
    {
        return _visibilityProperty.IsVisible();
    }

    #endregion

    /// <summary>
    /// Server death path. Non-illusion formations handle morale, tell every formation about the
    /// death and update wolfkin attack. Every formation then loses its buffs, notifies its spawner
    /// and clears its target. Non-illusions with an army deduct team health when asked. The death
    /// is finally marked and passed to the net entity system.
    /// </summary>
    public void ServerOnFormationDeath(Formation attacker, bool deductTeamHealth)
    {
        if (!TheFormation.IsIllusion())
        {
            HandleMoraleOnUnitDeath(attacker);
            BroadcastUnitDeath();

            if (TheFormationStats.TheTraits.IsWolfkin)
            {
                TheFormation.DeregisterWolfkin();
                UpdateWolfkinsAttack();
            }
        }

        TheBuffAgent.RemoveAllBuffs();
        if (TheFormation.TheSpawnerBelong != null)
        {
            TheFormation.TheSpawnerBelong.OnUnitDeath();
        }
        SetFormationTarget(null, false);

        if (deductTeamHealth && TheFormation.TheArmy != null && !TheFormation.IsIllusion())
        {
            // The team loses health equal to the formation's size cost, tagged as a formation
            // death along with the actor type.
            TheFormation.TheArmy.TheTeam.DeductHealth(TheFormation.AssociatedSizeCost, TeamHealthDeductEnum.FormationDead, TheActorType);
        }

        if (SummonCardTask != null)
        {
            SummonCardTask.NetGameObject = null;
        }
        
        TheFormation.IsDead = true;
        TheFormation.OnDeath();    

		NetEntitySystem.Singleton.OnEntityDead(TheFormation.NetId);
    }

    /// <summary>
    /// Walks every army of every team and lets the buff agent of each formation that is not
    /// eliminated react to this death.
    /// </summary>
    private void BroadcastUnitDeath()
    {
        for (int t = 0; t < TeamManager.Singleton.Teams.Count; t++)
        {
            for (int j = 0; j < TeamManager.Singleton.Teams[t].GetArmys().Count; j++)
            {
                for (int k = 0; k < TeamManager.Singleton.Teams[t].GetArmys()[j].Formations.Count; k++)
                {
                    Formation f = TeamManager.Singleton.Teams[t].GetArmys()[j].Formations[k];
                    if (!f.IsEliminated())
                    {
                        f.PConfig.TheBuffAgent.HandleOnUnitDeath(TheFormation);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Recomputes attack for every wolfkin in this army, so the bonus tracks the current wolfkin
    /// count after a registration or a death.
    /// </summary>
    private void UpdateWolfkinsAttack()
    {
        List<Formation> wolfkins = TheFormation.TheArmy.Wolfkins;

        for (int i = 0; i < wolfkins.Count; ++i)
        {
            wolfkins[i].PConfig.UpdateAttackStats();
        }
    }
    /// <summary>
    /// Update the morale mechanism when this unit is dead
    /// </summary>
    private void HandleMoraleOnUnitDeath(Formation attacker)
    {
        if (attacker != null && attacker.TheEngagement == TheFormation.TheEngagement)
        {
            // melee kill
            attacker.PConfig.SetFormationFeedback(FormationFeedbackEnum.MeleeFinisher);
            attacker.PConfig.RecoverMorale(15f);
        }
        // nearby friends will lose morale
        // nearby hostile will gain morale
        List<Formation> nearbyFormations = EffectManager.Singleton.GetAllFormationsInDistance(GetPosition(), 40f);
        for (int i = 0; i < nearbyFormations.Count; ++i)
        {
            if (nearbyFormations[i] != attacker)
            {
                if (nearbyFormations[i].GetTeam() == TheFormation.GetTeam())
                {
                    nearbyFormations[i].PConfig.SetFormationFeedback(FormationFeedbackEnum.Friendly_Destroyed);
                    nearbyFormations[i].PConfig.TakeMoraleDamage(10f);
                }
                else
                {
                    nearbyFormations[i].PConfig.SetFormationFeedback(FormationFeedbackEnum.Hostile_Destroyed);
                    nearbyFormations[i].PConfig.RecoverMorale(5f);
                }
            }
        }
    }    

    public float GetMaxSpeed()
    {
        return _moveP.mSpeed.Data;
    }

    public float GetMaxHealth()
    {
        return _healthP.mMaxHealth.Data;
    }
    #region Siege Cut To Manager Side

    /// <summary>
    /// A valid siege target shows the warning at the target position and switches the attack method
    /// to siege. An invalid one hides the warning, sets the attack method to none and clears the
    /// fired-projectile flag.
    /// </summary>
    public void OnSiegePositionProperty(NetProperty np)
    {
        SiegePositionProperty siegeP = np as SiegePositionProperty;

        if (siegeP.mIsValid.Data)
        {
			if(_spawnedWarning == null)
			{
				_spawnedWarning = GameUtil.CreateGameObjectByPrefab(WarningProjection);
                GameUtil.AssignChildParent(_spawnedWarning, RootManager.Singleton.TheEffects);
			}
			_spawnedWarning.SetActive(true);
			_spawnedWarning.transform.position = siegeP.mPosition.Data;
			
            TheFormationControl.TheCombatData.AttackMethod = EngagementType.EngagementSiege;
            TheFormationControl.TheCombatData.SiegePosition = siegeP.mPosition.Data;
        }
        else
        {
			if(_spawnedWarning != null) {
				_spawnedWarning.SetActive (false);
			}
			
            TheFormationControl.TheCombatData.AttackMethod = EngagementType.None;
            TheFormationControl.TheCombatData.HasFiredSiegeProjectile = false;
        }
    }

    /// <summary>
    /// Creates the warning instance if needed and leaves it inactive until a siege target arrives.
    /// Every projector under it, including inactive ones, gets the blast radius as its orthographic
    /// size.
    /// </summary>
    private void ScaleWarningProjection(float radius)
    {
        if (WarningProjection == null)
        {
            return;
        }
		
		if(_spawnedWarning == null)
		{
			_spawnedWarning = GameUtil.CreateGameObjectByPrefab(WarningProjection);
            GameUtil.AssignChildParent(_spawnedWarning, RootManager.Singleton.TheEffects);
			_spawnedWarning.SetActive (false);
		}

        Projector[] all = _spawnedWarning.GetComponentsInChildren<Projector>(true);
        for (int i = 0; i < all.Length; ++i)
        {
            all[i].orthographicSize = radius;
        }
    }

    /// <summary>
    /// Only formations whose combat behaviour is the siege type deal damage here; others do
    /// nothing.
    /// </summary>
    public void SiegeDealDamage()
    {
        SiegeTypeBehavior siege = TheFormation.TheFormationCombatBehavior as SiegeTypeBehavior;
        if (siege != null)
        {
            siege.DealDamage();
        }
    }
    #endregion
    #region Formation Combat Behavior Getter

    /// <summary>
    /// Buildings and undead take no morale damage. Difficult terrain doubles the amount, then the
    /// buff ratio applies, and Divine halves it. For example, 10 in difficult terrain with ratio 1
    /// and Divine is 10. The result is clamped between 0 and 100.
    /// </summary>
    public void TakeMoraleDamage(float amount)
    {
        if (IsStaticFormation || TheFormationStats.TheTraits.IsUndead)
        {
            // static formation and undead dont get morale injury
            return;
        }
        float morale = amount;

        if (IsInTerrain(TerrainType.DIFFICULT))
        {
            morale *= 2f;
        }
        morale *= TheBuffAgent.MoralePenaltyRatio;
        if (TheFormationStats.TheTraits.HasDivine)
        {
            morale *= 0.5f;
        }
        float result = _healthP.mMorale.Data - morale;
        _healthP.mMorale.Data = Mathf.Clamp(result, 0f, _notificationRefreshTime);
    }

    /// <summary>
    /// Buildings do not recover morale. Recovery is capped at 100, and reaching the cap removes the
    /// morale-linked buffs from the buff agent.
    /// </summary>
    public void RecoverMorale(float amount)
    {
        if (IsStaticFormation)
        {
            // static formation dont get morale recovery
            return;
        }

        float recover = _healthP.mMorale.Data + amount;
        _healthP.mMorale.Data = Mathf.Min(recover, _notificationRefreshTime);

        if (_healthP.mMorale.Data >= _notificationRefreshTime)
        {
            TheBuffAgent.RemoveBuffOnMoraleRecovered();
        }
    }

    /// <summary>
    /// A zero value stops degeneration. A nonzero value restarts the timer, so the first tick comes
    /// one interval after the call rather than at once.
    /// </summary>
    public void DegenerateHealth(float value)
    {
        _poisonTerrainDegen = value;
        _isDegeneratingHealth = !(_poisonTerrainDegen == 0f);

        if (_isDegeneratingHealth)
        {
            _lastHealthDegen = Time.time;
        }
    }

    public float GetMorale()
    {
        return _healthP.mMorale.Data;
    }

    /// <summary>
    /// position of the formation (Not counting places where units are 'stretched', and there are still alive units)
    /// </summary>
    public Vector3 GetPosition()
    {
        return TheFormation.GetPosition();
    }

    /// <summary>
    /// the Melee Engagement Manager cares about all the melee, range, siege attack in the game.
    /// </summary>
    /// <returns></returns>
    public MeleeEngagement GetMeleeEngagement()
    {
        return TheFormation.TheEngagement;
    }

    public FormationClass GetFormationType()
    {
        return TheFormationStats.FormationType;
    }

    public bool HasFear()
    {
        return TheBuffAgent.HasFear();
    }

    public Vector3 GetEyePos()
    {
        return GetPosition() + TheFormationStats.EyePos;
    }

    public bool CanHideInGrass()
    {
        return TheFormationStats.CanHideInGrass;
    }

    public bool IsInTerrain(TerrainType terrainType)
    {
        return TheFormation.TheTerrainEffectHandler.IsInTerrain(terrainType);
    }

    public bool HasSameTerrainID(Formation otherFormation)
    {
        return TheFormation.TheTerrainEffectHandler.HasSameTerrainID(otherFormation);
    }

    /// <summary>
    /// Flying formations ignore terrain effects except shelter. When the terrain's health damage
    /// percentage changes, the buff agent gets the negated difference; for example, going from 0.02
    /// to 0.05 passes -0.03. The new rate is then applied.
    /// </summary>
    public void NotifyTerrainStatus()
    {
        if (!TheFormationStats.TheTraits.HasFlying)
        {
            TheBuffAgent.InRiverCrossing = IsInTerrain(TerrainType.RIVERCROSSING);
            bool isDifficultTerrain = IsInTerrain(TerrainType.DIFFICULT);
            TheBuffAgent.InDifficultTerrain = isDifficultTerrain;

            float percentHealthDPS = TheFormation.TheTerrainEffectHandler.GetPercentHealthDPS();
            if (percentHealthDPS != _poisonTerrainDegen)
            {
                TheBuffAgent.UpdateHealthOTIncrement(0f, -(percentHealthDPS - _poisonTerrainDegen));
                DegenerateHealth(percentHealthDPS);
            }
        }
        TheBuffAgent.InShelter = IsInTerrain(TerrainType.SHELTER);
    }

    public bool IsDead()
    {
        return TheFormation.IsDead;
    }
    #endregion
    /// <summary>
    /// Also stores the result in VisibleToPlayer; teammates are always visible on the client.
    /// </summary>
    internal bool IsVisibleToMeInClient()
    {
        VisibleToPlayer = (SameTeamInClient || GetVisibilityData());
        return VisibleToPlayer;
    }

    public void OnOverTimeMoraleProperty(NetProperty np)
    {
        if (ThePortraitHudAgent == null)
        {
            return;
        }

        ThePortraitHudAgent.TheTopLeftUnitConfig.UpdateBuffIcon(FormationBuffEnum.Moral, (FormationBuffOption)TheOTMoraleP.mMorale.Data);
    }
    /// <summary>
    /// Reduces the morale change to its sign, stored as a buff option byte: positive is up, zero is
    /// none and negative is down.
    /// </summary>
    public void SetOTMorale(float moraleIncrement)
    {
        if (moraleIncrement > 0)
        {
            TheOTMoraleP.mMorale.Data = (byte)FormationBuffOption.UpBuff;
        }
        else if (moraleIncrement == 0)
        {
            TheOTMoraleP.mMorale.Data = (byte)FormationBuffOption.NoBuff;
        }
        else
        {
            TheOTMoraleP.mMorale.Data = (byte)FormationBuffOption.DownBuff;
        }
    }

    /// <summary>
    /// Combines the flat and percentage parts before taking the sign. For example, +5 flat and
    /// -0.01 of 1000 max health gives -5, which is a down buff.
    /// </summary>
    public void SetOTHealth(float healthIncrement, float healthPercentIncrement)
    {
        float health = healthIncrement + healthPercentIncrement * _healthP.mMaxHealth.Data;

        if (health > 0)
        {
            TheOTHealthP.mHealth.Data = (byte)FormationBuffOption.UpBuff;
        }
        else if (health == 0)
        {
            TheOTHealthP.mHealth.Data = (byte)FormationBuffOption.NoBuff;
        }
        else
        {
            TheOTHealthP.mHealth.Data = (byte)FormationBuffOption.DownBuff;
        }
    }

    public void OnOverTimeHealthProperty(NetProperty np)
    {
        if (ThePortraitHudAgent == null)
        {
            return;
        }

        ThePortraitHudAgent.TheTopLeftUnitConfig.UpdateBuffIcon(FormationBuffEnum.HP, (FormationBuffOption)TheOTHealthP.mHealth.Data);
    }

    public void OnFormationFeedbackProperty(NetProperty np)
    {
        if (TheHealthAgent != null)
        {
            TheHealthAgent.DisplayFeedback(TheFeedbackP);
        }
    }

    public void SetFormationFeedback(FormationFeedbackEnum ffe)
    {
        TheFeedbackP.UpdateCode((ushort)ffe);
    }

    /// <summary>
    /// Copies the replicated lifespan into the local countdown. For the local team, a free timer on
    /// the health bar gets the lifespan as its maximum and is subscribed to per-frame updates, and
    /// the portrait is marked as an illusion when the formation is one.
    /// </summary>
    public void OnLifespanProperty(NetProperty np)
    {
        _lifespan = _lifespanP.mLifespan.Data;

        if (ClientManager.Singleton.TheTeamBaseId == TheFormation.GetTeam().TeamKey)
        {
            // only care about friendly team
            TimerUI ui = TheHealthAgent.TheBarConfig.GetUnusedTimer();
            if (ui != null)
            {
                ui.TimerMaxDuration = _lifespan;
                OnLifespanChanged += ui.OnCurrentValueChanged;
            }

            if (ThePortraitHudAgent != null)
            {
                ThePortraitHudAgent.TheTopLeftUnitConfig.SetIsIllusion(TheFormation.IsIllusion());
            }
        }
    }

    /// <summary>
    /// An infinite duration is ignored, which leaves the current lifespan and property unchanged.
    /// </summary>
    public void SetLifeSpan(float duration)
    {
        if (duration != float.PositiveInfinity)
        {
            _lifespan = duration;
            _lifespanP.mLifespan.Data = duration;
        }
    }

    public float GetLifeSpan()
    {
        return _lifespan;
    }
        
    /// <summary>
    /// Shows up to three pop-ups from the damage property: normal damage and critical damage as
    /// negative numbers, and healing as a positive one. Each is shown only when its value is above
    /// zero.
    /// </summary>
    public void OnDamageProperty(NetProperty np)
    {
        if (TheHealthAgent != null)
        {
            if (_damageP.mDamage.Data > 0)
            {
                TheHealthAgent.DisplayHealthFeedback(-_damageP.mDamage.Data, false);
            }

            if (_damageP.mCriticalDamage.Data > 0)
            {
                TheHealthAgent.DisplayHealthFeedback(-_damageP.mCriticalDamage.Data, true);
            }

            if (_damageP.mHeal.Data > 0)
            {
                TheHealthAgent.DisplayHealthFeedback(_damageP.mHeal.Data, false);
            }
        }
    }

    public void SetDamageProperty(short damageDealt, bool isCritical)
    {
        _damageP.UpdateDamage(damageDealt, isCritical);
    }

    /// <summary>
    /// Entering stealth always plays the cast effect; the status effect and shader apply only if
    /// this formation is visible to the local player. Leaving stealth hides the status effect. For
    /// visible formations it reverts the shader, except for teammates still standing in tall grass.
    /// </summary>
    public void OnStealthProperty(NetProperty np)
    {
        if (_stealthP.mIsStealth.Data)
        {
            PlayStealthCastEffect();
            if (IsVisibleToMeInClient())
            {
                DisplayStealthStatusEffect(true);
                UnitShaderCentre.ApplyStealth(TheFormation);
            }
        }
        else
        {
            if (IsVisibleToMeInClient())
            {
				if(!SameTeamInClient || TheFormation.TallGrassTerrainID.Count == 0)
				{
					UnitShaderCentre.RevertStealth(TheFormation);
				}
            }
            DisplayStealthStatusEffect(false);
        }
    }

    public bool IsStealth()
    {
        return _stealthP.mIsStealth.Data;
    }

    public void OnVisionProperty(NetProperty np)
    {
        VisionProperty vp = np as VisionProperty;
        if (_fowRevealer != null)
        {
            _fowRevealer.range.y = vp.mVisionRange.Data;
        }
    }

    public void SetStealth(bool b)
    {
        _stealthP.mIsStealth.Data = b;
    }

    public float GetVisionRange()
    {
        return _visionP.mVisionRange.Data;
    }

    public bool HasTrueSight()
    {
        return _visionP.mHasTrueSight.Data;
    }

    public float GetAttackSpeed()
    {
        return _attackP.mSpeed.Data;
    }

    public bool IsActive()
    {
        return _inactiveDuration <= 0f;
    }

    /// <summary>
    /// Non-positive durations are ignored. Otherwise health drops to 1, and each inactive tick in
    /// Update adds 1/duration of max health.
    /// </summary>
    public void SetInactiveDuration(float duration)
    {
        if(duration > 0f)
        {
            _inactiveDuration = duration;
            _inactiveHealthIncrement = 1f/duration;
            _healthP.mCurrentHealth.Data = 1f;
        }
    }

    public void ReadConfigParameter(ISpawner sp)
    {
    }

    /// <summary>
    /// Recomputes visibility, tall grass, stealth and grass hiding at most once per frame and
    /// returns the same shared instance each time.
    /// </summary>
    public TeamSightParams GetSightParam()
    {
        if (lastSightComputeFrame != Time.frameCount)
        {
            lastSightComputeFrame = Time.frameCount;
            sightParams.IsVisible = GetVisibilityData();
            sightParams.IsInTallGrass = IsInTerrain(TerrainType.TALLGRASS);
            sightParams.IsStealthed = TheFormation.IsStealthed();
            sightParams.CanHideInGrass = CanHideInGrass();
        }
        return sightParams;
    }


    /// <summary>
    /// Gets the elemental type of the formation depending on it's eActor type
    /// </summary>
    /// <returns>The element type of the Formation</returns>
    public ElementEnum GetElementType()
    {
        return TheFormationStats.ElementType;
    }

    /// <summary>
    /// Loads the stealth prefab on first use. For each living member it reuses the pooled player at
    /// the same index, or creates one, and registers it with the member's effect manager. Turning
    /// the effect off cleans up every pooled player but keeps them in the list for reuse.
    /// </summary>
    public void DisplayStealthStatusEffect(bool isDisplay)
    {
        if (isDisplay)
        {
            if (_stealthStatusEffect == null)
            {
                _stealthStatusEffect = Resources.Load("ClientSide/HardcodedEffects/[E]Stealth_Mode") as GameObject;
            }
            if (TheFormationMemSpawner != null)
            {
                List<Member> memberAlive = TheFormationMemSpawner.MembersAlive;
                for (int i = 0; i < memberAlive.Count; ++i)
                {
                    Member mem = memberAlive[i];
                    if (mem != null)
                    {
                        if (_stealthEffectPlayer.Count < i + 1)
                        {
                            EffectPlayer ep = EffectPlayerManager.Singleton.PlayEffectToTarget(_stealthStatusEffect, mem.gameObject, null, 1f);
                            mem.TheEffectManager.AddSkilledEffectPlayer(ep);
                            _stealthEffectPlayer.Add(ep);
                        }
                        else
                        {
                            if (!_stealthEffectPlayer[i].gameObject.activeSelf)
                            {
                                _stealthEffectPlayer[i].gameObject.SetActive(true);
                            }
                            _stealthEffectPlayer[i].PlayToTarget(mem.gameObject, null, 1f);
                            mem.TheEffectManager.AddSkilledEffectPlayer(_stealthEffectPlayer[i]);

                        }
                    }
                }             
            }
        }
        else
        {
            for (int j = 0; j < _stealthEffectPlayer.Count; j++)
            {
                _stealthEffectPlayer[j].CleanUp();
            }
        }
    }

    public void PlayStealthCastEffect()
    {
        if (_stealthCastEffect == null)
        {
            _stealthCastEffect = GameUtil.CreateGameObjectByPrefabPath("ClientSide/HardcodedEffects/[E]Stealth_mode_Cast");
        }
        // Disabling and then enabling the effect restarts it when it is already playing; it is
        // moved to the formation and parented to it in between.
        VisualEffectManager.Singleton.EnableEffect(_stealthCastEffect, false);
        _stealthCastEffect.transform.position = this.transform.position;
        _stealthCastEffect.transform.parent = this.transform;
        VisualEffectManager.Singleton.EnableEffect(_stealthCastEffect, true);
    }

    public void SetTrueSight(bool hasTrueSight)
    {
        _visionP.mHasTrueSight.Data = hasTrueSight;
    }

    /// <summary>
    /// Builds an aura projector only when the formation's passive skill contains an aura component;
    /// the radius comes from the first one found. The aura starts active only if this formation is
    /// the one currently in control.
    /// </summary>
    public void InitAuraDisplay()
    {
        FormationSkill formationSkill = SkillManager.Singleton.GetFormationSkill(TheActorType);
        if (formationSkill != null)
        {
            GameObject passive = formationSkill.PassiveSkill;
            if (passive != null)
            {
                EFFECT_AURA[] all = passive.GetComponentsInChildren<EFFECT_AURA>(true);
                if (all.Length > 0)
                {
                    TheAuraDisplay = GameUtil.CreateGameObjectByPrefab(AuraPrefab);
                    Projector p = TheAuraDisplay.GetComponent<Projector>();
                    p.orthographicSize = all[0].AuraRadius;
                    GameUtil.AssignChildParent(TheAuraDisplay, gameObject);
                    TheAuraDisplay.SetActive(ClientManager.Singleton.FormationInControl == TheFormation);
                }
            }
        }
    }

    /// <summary>
    /// Returns the actor type's enum name.
    /// </summary>
    internal string GetDescription()
    {
        return _actorType.ToString();
    }
}
