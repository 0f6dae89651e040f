/*
 * Drives one soldier of a formation on the client. Each frame, Update picks one of three modes:
 * chase and strike the nearest enemy in close combat, regroup toward the formation slot, or start
 * a ranged or siege firing coroutine. Movement is done by a NavMeshAgent on a separate proxy
 * object. LateUpdate drops the proxy onto the terrain by raycast and then eases the visible body
 * toward that point and facing. Init must run after TheMember is set and SetFormationPos must be
 * called before Update runs, since both supply the transforms Update reads. Melee hits write
 * straight into the victim's hit-reaction fields and timers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MemberEngagementClient : MonoBehaviour
{
    #region References

    public float RegroupDistance = 7.0f;

    /// <summary>
    /// Slot of this soldier inside its formation, set by SetFormationPos. Update uses it as the
    /// regroup destination and measures the catch-up and warp distances against it.
    /// </summary>
    private Transform _formationPos2D;

    private Transform _parentTransform;

    /// <summary>
    /// Backing field for TargetUnit. Init writes it directly, which skips the effect-manager
    /// notification that the property setter sends.
    /// </summary>
    private Member _targetUnit;

    /// <summary>
    /// Mirrored from TargetUnit's AI object at the top of every Update, before the death check, so
    /// it also updates while the soldier is dead.
    /// </summary>
    public GameObject GoTargetUnit;

    /// <summary>
    /// Members attacking this one. On death each entry has RemoveTarget called with this member,
    /// and then the list is emptied.
    /// </summary>
    public List<Member> IndividualAttackers = new List<Member>();

    /// <summary>
    /// Members this one attacks. On death each entry has RemoveAttacker called with this member,
    /// and then the list is emptied.
    /// </summary>
    public List<Member> IndividualTargets = new List<Member>();

    /// <summary>
    /// Raw death flag. Writing it directly skips the collider, rigidbody, sound and unlinking work
    /// that the IsDead setter does.
    /// </summary>
    public bool _isDead = false;

    public int HitsSustained = 0;

    /// <summary>
    /// TriggerKnockBack compares the attacker's mass with this receiver's Mass and hands it the
    /// impact, so it must be assigned before any knock-back arrives.
    /// </summary>
    public ImpactReceiver MyImpactReceiver;
    #endregion

    #region LOCALVARS

    /// <summary>
    /// Cached in Init from the owning formation and returned by GetMyTeam.
    /// </summary>
    Team _myTeam;

    /// <summary>
    /// While true, Update treats the soldier as being in close combat, and the ranged and siege
    /// loops stop at their next condition check.
    /// </summary>
    public bool _combatSequenceOverride = false;

    /// <summary>
    /// Held true for the whole of KnockBackSequence. It has the same effect on Update and the
    /// firing loops as the combat override.
    /// </summary>
    public bool _knockBackOverride = false;

    /// <summary>
    /// Set true at the end of every close-combat frame and false on any frame that leaves the
    /// close-combat branch.
    /// </summary>
    public bool _combatCoroutineStarted = false;

    /// <summary>
    /// Guards TriggerKnockBack so that only one knock-back sequence runs at a time.
    /// </summary>
    public bool _knockbackCoroutineStarted = false;

    /// <summary>
    /// Set before ShootProjectiles starts and cleared when it exits. While set, Update starts no
    /// second volley and stops switching between idle and run clips.
    /// </summary>
    public bool _rangedCoroutineStarted = false;

    /// <summary>
    /// Set before SiegePosition starts and cleared when it exits. It gates restarts and animation
    /// switching in the same way as the ranged flag.
    /// </summary>
    public bool _siegeCoroutineStarted = false;

    /// <summary>
    /// Only stored and returned through the accessors below, and zeroed in Init.
    /// </summary>
    Vector3 _desiredMovementDirection = Vector3.zero;

    Vector3 _desiredFacingDirection = Vector3.zero;

    public MemberAnimationData TheAnimationData;

    public MemberMovementManager TheMovementManager;

    /// <summary>
    /// Out of combat, a soldier farther than this from its slot horizontally is warped instead of
    /// walking. For example, 12 units gives a squared 144, which is above 100, so it warps.
    /// </summary>
    private float outOfCombatCorrectionDistance = 10f;

    /// <summary>
    /// Gates melee strikes. It is cleared when a strike starts and set again by Update once
    /// Time.time reaches _nextAtkAnimTime.
    /// </summary>
    private bool _atkAnimAllowed = true;

    /// <summary>
    /// Reach of the currently chosen attack variant, overwritten from ContactDistanceA, B or C. It
    /// stays 1.0 until the first choice.
    /// </summary>
    private float _attContactDist = 1.0f;

    /// <summary>
    /// Base melee cooldown in seconds, divided by the formation's attack speed. At attack speed 2
    /// it becomes 0.75 s.
    /// </summary>
    private float _atkCoolDown = 1.5f;

    /// <summary>
    /// MoveToPosition issues a new nav destination at most once per this many seconds.
    /// </summary>
    private float _navUpdateInterval = 0.5f;

    /// <summary>
    /// Seconds from starting an attack to its hit, already scaled by the inverse of attack speed
    /// when it is chosen.
    /// </summary>
    private float _attackAnimDelay;

    private float _nextAtkAnimTime;

    private float _nextnavUpdateTime;

    private bool _navUpdateAllowed = true;

    /// <summary>
    /// Refreshed every close-combat frame. Obstacle avoidance is switched off once 5 s pass without
    /// combat.
    /// </summary>
    private float _lastCombatTime = 0f;

    /// <summary>
    /// Clip name of the chosen attack variant, passed to PlayAttackEffects.
    /// </summary>
    private string aniName = string.Empty;

    /// <summary>
    /// Position sampled every third frame. Comparing it with the current position decides between
    /// an idle clip and the run clip.
    /// </summary>
    private Vector3 _lastPos = Vector3.zero;

    GameObject _myRagdoll = null;
    /// <summary>
    /// Fetched in Init from the formation controller's object. Its IsMoving flag blocks and cancels
    /// ranged and siege firing.
    /// </summary>
    FormationMoveNet _formationMove;

    public MemberSoundEffectManager TheSoundEffects;

    public LifeStatus lifeStatus;
    /// <summary>
    /// Separate object carrying the NavMeshAgent and NavMeshObstacle. The agent moves the proxy,
    /// and the soldier's body follows it in LateUpdate. The first Init creates it, later Inits
    /// reactivate and reuse it, and death deactivates it.
    /// </summary>
    public GameObject _pathFindProxy;

    private Transform _pathFindTrans;

    private float _forwardSpeed = 0f;
    public NavMeshAgent _navAgent;
    /// <summary>
    /// Base agent speed taken from the formation's max speed. Update sets the agent to 2x or 3x
    /// this value when the soldier is far from its slot.
    /// </summary>
    private float _navAgentNormalSpeed = 0f;
    /// <summary>
    /// Switched opposite to the agent in Update and MoveToPosition. It is enabled only while
    /// standing in melee reach, so other agents path around the soldier, and it is disabled
    /// whenever the soldier moves.
    /// </summary>
    public NavMeshObstacle _navObst;

    /// <summary>
    /// Formation unit scale read in Init. AnimateRun divides the run playback speed by it.
    /// </summary>
    private float _unitScaling;

    #endregion

    #region Properties

    /// <summary>
    /// Update reads this object's combat data for CurrentTarget when deciding between regrouping
    /// and fighting.
    /// </summary>
    public ClientFormationControl FormationControl;

    public Member TargetUnit
    {
        get { return _targetUnit; }
        // Assigning also points the effect manager at the new target's GameObject, or at null when
        // the target is cleared.
        set
        {
            _targetUnit = value;
            if (TheMember.TheEffectManager != null)
            {
                TheMember.TheEffectManager.SetTarget(_targetUnit == null ? null : _targetUnit.gameObject);
            }
        }
    }

    private Transform _transform;

    public Member TheMember { get; set; }

    public bool IsDead
    {
        get
        {
            return _isDead;
        }

        // The order matters. Colliders are enabled only while alive and rigidbodies are kinematic
        // only while dead. The reset in CheckDeathOrLife runs before the unlinking. Setting false,
        // as Init does, reverses the physics state and reactivates the object.
        set
        {
            _isDead = value;

            RecurseAllColliders(!value);
            RecurseAllRigidbodies(value);

            CheckDeathOrLife(value);

            if (value)
            {
                if (TheSoundEffects != null)
                {
                    TheSoundEffects.PlayDeathSounds();
                }
                else
                {
                    Debug.LogWarning("FIXME: No MemberSoundEffectManager for: " + gameObject.name);
                }
                TheMember.TheFormationMems.RemoveDeadUnit(TheMember);
                // Walks from the end so the loop stays valid even if the called member edits this
                // list.
                for (int i = IndividualAttackers.Count - 1; i >= 0; i--)
                {
                    IndividualAttackers[i].RemoveTarget(TheMember);
                }
                for (int i = IndividualTargets.Count - 1; i >= 0; i--)
                {
                    IndividualTargets[i].RemoveAttacker(TheMember);
                }
                IndividualAttackers.Clear();
                IndividualTargets.Clear();
                // Goes through the property so the effect manager's target is cleared as well.
                TargetUnit = null;
                if (TheMember.TheEffectManager != null)
                {
                    TheMember.TheEffectManager.ClearEffectOnDeath();
                }
            }

            // With a ragdoll spawner the body's object is hidden on death and shown again on
            // revive. Without one it stays active.
            if (TheMember.TheRagdollSpawner != null)
            {
                this.gameObject.SetActive(!value);
            }

        }
    }

    public LifeStatus TheStatus { get; set; }

    #endregion

    /// <summary>
    /// Position of the visible body, which trails the nav proxy. It relies on _transform being
    /// cached by Init.
    /// </summary>
    public Vector3 GetPos()
    {
        return this._transform.position;
    }

    private MemberRangedSpawnManager _rangeSpawner;

    /// <summary>
    /// The victim's immunity end. PlayAttackEffects sets it to the hit time plus the chosen
    /// target's GetHitTotalTime plus 3 s.
    /// </summary>
    private float _nextCanBeHitTime;

    public void Awake()
    {
        // May be null. In that case the firing coroutines log an error instead of spawning
        // projectiles.
        _rangeSpawner = this.gameObject.GetComponent<MemberRangedSpawnManager>();
    }

    /// <summary>
    /// Resets a new or recycled soldier. It needs TheMember and its formation chain to be set.
    /// IsDead = false runs first so colliders, physics and, with a ragdoll spawner, the object's
    /// active state are restored before anything else.
    /// </summary>
    public void Init()
    {
        IsDead = false;
        _desiredMovementDirection = Vector3.zero;
        _desiredFacingDirection = Vector3.zero;
        TheStatus = LifeStatus.Alive;
        _combatSequenceOverride = false;
        _knockBackOverride = false;
        _combatCoroutineStarted = false;
        _knockbackCoroutineStarted = false;
        _rangedCoroutineStarted = false;
        HitsSustained = 0;
        _targetUnit = null;
        // Cached before proxy creation, because the proxy is placed at this transform's position
        // and rotation.
        this._transform = this.gameObject.transform;
        _unitScaling = TheMember.TheFormationMems.TheFpc.TheFormationStats.InGameUnitScale;
        _myTeam = TheMember.TheFormationMems.TheFpc.TheFormation.GetTeam();
        _formationMove = TheMember.TheFormationMems.TheFpc.gameObject.GetComponent(typeof(FormationMoveNet)) as FormationMoveNet;

        if (TheAnimationData == null)
        {
            TheAnimationData = this.gameObject.GetComponent(typeof(MemberAnimationData)) as MemberAnimationData;
        }
        if (TheMovementManager == null)
        {
            TheMovementManager = this.gameObject.GetComponent(typeof(MemberMovementManager)) as MemberMovementManager;
        }

        if (TheSoundEffects == null)
        {
            TheSoundEffects = this.gameObject.GetComponent(typeof(MemberSoundEffectManager)) as MemberSoundEffectManager;
        }

        // Building units get no nav proxy. They are grounded once by ShootRayForStaticTower and
        // never walk.
        if (IsBuildingUnit == false)
        {
            // The first Init builds the proxy from a prefab. Later Inits take the else branch and
            // reuse it.
            if (_pathFindProxy == null)
            {
                string proxyPath = "ClientSide/UnitEntities/PathfindProxy";

                this._pathFindProxy = GameUtil.CreateNavGameObjectByPrefabPath(
                    proxyPath, this._transform.position, this._transform.rotation);

                this._pathFindProxy.transform.position = this._transform.position;
                this._pathFindProxy.transform.rotation = this._transform.rotation;
                // The warp snaps the agent onto the nav mesh at the soldier's spot, so it does not
                // start from wherever the prefab was placed.
                GameUtil.WarpNavAgentPos(_pathFindProxy, _transform.position);

                this._navAgent = this._pathFindProxy.GetComponent(typeof(NavMeshAgent)) as NavMeshAgent;
                this._navAgent.radius = TheMovementManager.NavAgentRadius;

                this._navObst = this._pathFindProxy.GetComponent(typeof(NavMeshObstacle)) as NavMeshObstacle;
                this._navObst.radius = this._navAgent.radius;


                this._pathFindTrans = this._pathFindProxy.transform;
                // Parents the proxy under the shared proxy root rather than under the soldier, so
                // the soldier's own movement does not drag it.
                GameUtil.AssignChildParent(_pathFindProxy, RootManager.Singleton.ThePathFindProxyRoot);

                if (this._navAgent.stoppingDistance < 0.3f)
                {
                    this._navAgent.stoppingDistance = 0.3f;
                }
            }
            else
            {
                // Reuse path. The proxy was deactivated on death, so it is reactivated, moved to
                // the body, switched to agent mode, and given the current spot as destination so
                // no earlier path resumes.
                this._pathFindProxy.SetActive(true);

                this._pathFindProxy.transform.position = GetPos();
                GameUtil.WarpNavAgentPos(_pathFindProxy, _transform.position);
                this._navAgent.enabled = true;
                this._navObst.enabled = false;
                this._navAgent.ResetPath();
                this._navAgent.SetDestination(GetPos());
            }

            this._pathFindProxy.name = this.gameObject.name + "_PathFindProxy";

            // Flying formations may walk every nav area. Others are limited to the two listed
            // areas combined.
            if (TheMember.TheFormationMems.TheFpc.TheFormationStats.TheTraits.HasFlying)
            {
                this._navAgent.walkableMask = GameUtil.GetNavigationLayerMask(NavigationLayerEnum.Everything);
                this._navAgent.SetLayerCost(4, 1.0f); // This is the flying layer cost
            }
            else
            {
                this._navAgent.walkableMask = GameUtil.GetNavigationLayerMask(NavigationLayerEnum.BuildingLandGun) |
                                              GameUtil.GetNavigationLayerMask(NavigationLayerEnum.NoFly);
            }

            // Runs after the mask setup. It also sets stopping distance to 0.01, replacing the 0.3
            // floor applied above on first creation.
            UpdateMemberMaxSpeed();

            this._lastPos = GetPos();
        }

        // A zero mask marks the ground as not yet found. For units, the first LateUpdate then
        // forces a ray and snaps the body. For buildings, it makes ShootRayForStaticTower cast
        // once.
        _terrainMask = 0;
    }

    /// <summary>
    /// Copies the formation's max speed into the agent and records it as the base for the catch-up
    /// multipliers. It does nothing for building units, which have no agent.
    /// </summary>
    public void UpdateMemberMaxSpeed()
    {
        if (this._navAgent == null)
        {
            return;
        }

        float memSpeed = TheMember.TheFormationMems.TheFpc.GetMaxSpeed();
        this._navAgent.speed = memSpeed;
        this._navAgent.stoppingDistance = 0.01f;
        this._navAgentNormalSpeed = this._navAgent.speed;
    }

    /// <summary>
    /// The frame flow is: early outs, timer expiries, then the close-combat branch, which always
    /// returns. Otherwise the regroup movement runs, followed by the ranged or siege start checks.
    /// Spawning formations and dead soldiers skip all of it.
    /// </summary>
    void Update()
    {
        if (TheMember == null)
        {
            return;
        }
        if (TheMember.TheFormationMems.IsSpawning)
        {
            return;
        }
        if (TargetUnit != null)
        {
            GoTargetUnit = TargetUnit.TheMemAI.gameObject;
        }
        else
        {
            GoTargetUnit = null;
        }
        lifeStatus = TheStatus;
        if (IsDead)
        {
            return;
        }

        if (_navUpdateAllowed == false && Time.time >= _nextnavUpdateTime)
        {
            _navUpdateAllowed = true;
        }

        // The hit reaction lasts GetHitTotalTime from _getHitStart, which the attacker sets. While
        // it lasts, this soldier neither strikes nor shows battle stance.
        if (_wasHit && Time.time >= _getHitStart + TheAnimationData.GetHitTotalTime)
        {
            _wasHit = false;
        }

        if (_canBeHit == false && Time.time >= _nextCanBeHitTime)
        {
            _canBeHit = true;
        }

        if (this.IsBuildingUnit == false)
        { 
            // Zombie status and either override count as close combat even when the formation is
            // not in close combat.
            if (TheFormationCombatData.InCloseCombat || 
                this.TheStatus == LifeStatus.Zombie || 
                this._combatSequenceOverride || 
                this._knockBackOverride)
            {
                _lastCombatTime = Time.time;

                // Melee contact disables the agent, so it is brought back before any movement this
                // frame.
                if (this._navAgent.enabled == false)
                {
                    EnableNavAgent();
                }

                this._navAgent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;

                if (_atkAnimAllowed == false && Time.time >= _nextAtkAnimTime)
                {
                    _atkAnimAllowed = true;
                }

                // One variant is chosen per strike. The flag is cleared when a strike starts, so
                // the next strike draws again. Random.Range with integers excludes 3, giving
                // values 0 to 2, which map to A, B and C.
                if (!_hasChosenAtkAnim)
                {
                    AttackAnim anim = (AttackAnim) UnityEngine.Random.Range(0, 3);

                    switch (anim)
                    {
                        case AttackAnim.AttackA:
                            _attackAnimDelay = TheAnimationData.AttackDelayA;
                            _attContactDist = TheAnimationData.ContactDistanceA;
                            aniName = "Atk_A";
                            if (TheMember.TheEffectManager != null)
                            {
                                this.hitEffect = TheMember.TheEffectManager.AttackAHitEffects;
                            }
                            
                            break;
                        case AttackAnim.AttackB:
                            _attackAnimDelay = TheAnimationData.AttackDelayB;
                            _attContactDist = TheAnimationData.ContactDistanceB;
                            aniName = "Atk_B";
                            if (TheMember.TheEffectManager != null)
                            {
                                this.hitEffect = TheMember.TheEffectManager.AttackBHitEffects;
                            }
                            break;
                        case AttackAnim.AttackC:
                            _attackAnimDelay = TheAnimationData.AttackDelayC;
                            _attContactDist = TheAnimationData.ContactDistanceC;
                            aniName = "Atk_C";
                            if (TheMember.TheEffectManager != null)
                            {
                                this.hitEffect = TheMember.TheEffectManager.AttackCHitEffects;
                            }
                            break;
                    }
                    // Faster attacks shorten the wind-up. A 0.6 s delay at attack speed 1.5
                    // becomes 0.4 s.
                    _attackAnimDelay *= (1.0f/TheMember.TheFormationMems.TheFpc.GetAttackSpeed());
                    _hasChosenAtkAnim = true;
                }

                float atkCoolDown = _atkCoolDown * (1.0f / TheMember.TheFormationMems.TheFpc.GetAttackSpeed());

                // Every 30th frame the target is re-picked as the nearest living enemy. If none
                // exists, the target is cleared and the rest of the frame is skipped.
                if ((Time.frameCount%30 == 0) && !RegisterNewTargetUnit())
                {
                    TargetUnit = null;
                    return;
                }

                // Squared 3D distance to the slot. The 100 below equals 10 units.
                float sqDistToFormation = Vector3.SqrMagnitude(GetPos() - _formationPos2D.position);

                // With no formation target, or when 10 or more units from the slot, the soldier
                // regroups instead of fighting. Speed tiers are 3x beyond 30 units and 2x beyond
                // 20 units. For example, 25 units gives 625, which is above 400, so the speed is
                // 2x.
                if (FormationControl.TheCombatData.CurrentTarget == null || sqDistToFormation >= 100.0f)
                {
                    if (sqDistToFormation > (30.0f * 30.0f))
                    {
                        _navAgent.speed = _navAgentNormalSpeed * 3f;
                    }
                    else if (sqDistToFormation > (20.0f * 20.0f))
                    {
                        _navAgent.speed = _navAgentNormalSpeed * 2f;
                    }
                    else
                    {
                        _navAgent.speed = _navAgentNormalSpeed;
                    }


                    // On every third frame, movement of 0.015 or less since the last sample counts
                    // as standing. Standing shows battle stance unless in a hit reaction, and
                    // otherwise the run clip plays at base speed over clip speed, floored at 0.1.
                    if ((Time.frameCount%3) == 0)
                    {
                        float tMag = 0.015f;

                        if (Vector3.SqrMagnitude(GetPos() - _lastPos) <= tMag * tMag)
                        {
                            if (_wasHit == false)
                            {
                                this.PlayAnimationAndEffect("BattleS");
                            }
                        }
                        else
                        {
                            AnimateRun(Mathf.Max(_navAgentNormalSpeed / TheAnimationData.AnimationMoveSpeed, 0.1f));
                        }
                        this._lastPos = GetPos();
                    }

                    MoveToPosition(_formationPos2D.position);
                    return;
                }

                // The target can be null while the formation has one, because re-picking happens
                // only every 30 frames or when the current target dies.
                if (TargetUnit == null)
                {
                    return;
                }

                float memScale = TheMember.TheFormationMems.TheFpc.TheFormationStats.InGameUnitScale;

                float sqDistToTarget = Vector3.SqrMagnitude(GetPos() - _targetUnit.TheMemAI.GetPos());

                // Reach is own contact distance plus the target's minimum get-hit distance, times
                // unit scale. For example, 1.0 + 0.5 = 1.5, which at scale 2 gives 3, compared
                // against a squared distance of 9.
                float hitCheckDist = _attContactDist + _targetUnit.TheMemAI.TheAnimationData.GetHitMinDistance;
                hitCheckDist *= memScale;

                if (sqDistToTarget <= (hitCheckDist * hitCheckDist))
                {
                    if (_atkAnimAllowed && _wasHit == false)
                    {
                        // The strike also needs the formation's permission. Without it, cooldown
                        // and variant stay as they are and the check repeats next frame.
                        if (TheMember.TheFormationMems.TheFpc.TheFormation.CanAttack())
                        {
                            // Turns the proxy toward the target on yaw only by zeroing pitch and
                            // roll. The body turns to match in LateUpdate.
                            _pathFindTrans.LookAt(TargetUnit.GetPos());
                            Vector3 euAngle = _pathFindTrans.eulerAngles;
                            euAngle.x = 0;
                            euAngle.z = 0;
                            _pathFindTrans.eulerAngles = euAngle;

                            _hasChosenAtkAnim = false;

                            // The impact point uses only a fifth of the target's get-hit distance.
                            // For example, (1.0 + 0.5 × 0.2) × 2 gives 2.2 units in front.
                            float contactDistance = (_attContactDist + _targetUnit.TheMemAI.TheAnimationData.GetHitMinDistance * 0.2f)*memScale;

                            StartCoroutine(PlayAttackEffects(aniName,
                                                             _attackAnimDelay,
                                                             hitEffect,
                                                             _targetUnit,
                                                             contactDistance));

                            // The next strike may start after the wind-up plus the cooldown. For
                            // example, 0.4 + 0.75 means 1.15 s from now.
                            _nextAtkAnimTime = Time.time + _attackAnimDelay + atkCoolDown;
                            _atkAnimAllowed = false;
                        }
                    }
                    else if (this.animation.IsPlaying("Hit") == false &&
                             this.animation.IsPlaying("Atk_A") == false &&
                             this.animation.IsPlaying("Atk_B") == false &&
                             this.animation.IsPlaying("Atk_C") == false)
                    {
                        // While a strike is blocked and no hit or attack clip is playing, the
                        // soldier holds battle stance.
                        this.PlayAnimationAndEffect("BattleS");
                    }

                    // Inside reach the soldier stops navigating and becomes an obstacle, so
                    // neighbours route around it.
                    if (_navAgent.enabled == true)
                    {
                        _navAgent.enabled = false;
                    }

                    if (_navObst.enabled == false)
                    {
                        _navObst.enabled = true;
                    }
                }
                else
                {
                    // Outside reach, the same standing-or-running clip choice is made, then the
                    // soldier chases the target's current position.
                    if (Time.frameCount%3 == 0)
                    {
                        float tMag = 0.015f;

                        if (Vector3.SqrMagnitude(GetPos() - _lastPos) <= tMag * tMag)
                        {
                            if (_wasHit == false)
                            {
                                this.PlayAnimationAndEffect("BattleS");
                            }
                        }
                        else
                        {
                            AnimateRun(Mathf.Max(_navAgentNormalSpeed / TheAnimationData.AnimationMoveSpeed, 0.1f));
                        }
                        this._lastPos = GetPos();
                    }

                    MoveToPosition(TargetUnit.GetPos());
                }

                // A deactivated or dead target is replaced immediately rather than at the next
                // 30-frame check.
                if (TargetUnit.gameObject.activeSelf == false || TargetUnit.TheMemAI.IsDead)
                {
                    if (!RegisterNewTargetUnit())
                    {
                        TargetUnit = null;
                        return;
                    }
                }

                // Marks melee active for this frame. Returning here means the ranged and siege
                // checks below never run during close combat.
                this._combatCoroutineStarted = true;
                return;
            }
        }

        this._combatCoroutineStarted = false;

        if (IsBuildingUnit == false)
        {
            // Avoidance drops to none only after 5 s without combat, so it is not toggled on brief
            // pauses.
            if (Time.time - _lastCombatTime >= 5.0f)
            {
                this._navAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
            }

            if (this._navAgent.enabled == false)
            {
                EnableNavAgent();
            }

            if (this._navObst.enabled == true)
            {
                this._navObst.enabled = false;
            }

            // vel is the squared horizontal distance to the slot, with y zeroed on both points.
            // The speed tiers and the warp test below compare against it.
            Vector3 destPos = this._formationPos2D.position;
            Vector3 curPos = this._transform.position;
            curPos.y = 0;
            Vector3 moveToFormationPos = this._formationPos2D.position;
            Vector3 formationPos = new Vector3(moveToFormationPos.x, 0.0f, moveToFormationPos.z);
            float vel = (curPos - formationPos).sqrMagnitude;

            if (vel > (30.0f * 30.0f))
            {
                this._navAgent.speed = _navAgentNormalSpeed * 3f;
            }
            else if (vel > (20.0f * 20.0f))
            {
                this._navAgent.speed = _navAgentNormalSpeed * 2f;
            }
            else
            {
                this._navAgent.speed = _navAgentNormalSpeed;
            }

            // Frames divisible by 3 only update animation. The other frames do the arrival check
            // and issue movement, so MoveToPosition never runs on the animation frames.
            if ((Time.frameCount%3) == 0)
            {
                // Clip switching is left to the ranged or siege coroutine while either runs. The
                // standing threshold here is 0.05, looser than the 0.015 used in combat.
                if (this._rangedCoroutineStarted == false && this._siegeCoroutineStarted == false)
                {
                    float tMag = 0.05f;

                    if (Vector3.SqrMagnitude(GetPos() - _lastPos) <= tMag * tMag)
                    {
                        PlayAnimationAndEffect("Static");
                    }
                    else
                    {
                        AnimateRun(Mathf.Max(_navAgentNormalSpeed / TheAnimationData.AnimationMoveSpeed, 0.1f));
                    }
                    this._lastPos = GetPos();
                }
            }
            else
            {
                // True once the agent has a complete path and is within stopping distance, meaning
                // it has arrived.
                bool onNavMesh = _navAgent.pathStatus == NavMeshPathStatus.PathComplete &&
                                 _navAgent.remainingDistance <= _navAgent.stoppingDistance;

                // Keeps running while the formation moves or before arrival. On arrival the
                // soldier idles, takes the formation's yaw, and halts the agent.
                if (TheMember.TheFormationMems.IsFormationMoving() || !onNavMesh)
                {
                    if (this._rangedCoroutineStarted == false && this._siegeCoroutineStarted == false)
                    {
                        AnimateRun(Mathf.Max(_navAgentNormalSpeed / TheAnimationData.AnimationMoveSpeed, 0.1f));
                    }
                }
                else
                {
                    if (this._rangedCoroutineStarted == false && this._siegeCoroutineStarted == false)
                    {
                        PlayAnimationAndEffect("Static");
                        _pathFindTrans.rotation = TheMember.TheFormationMems.TheFpc.transform.rotation;
                        Vector3 euAngle = _pathFindTrans.eulerAngles;
                        euAngle.x = 0;
                        euAngle.z = 0;
                        _pathFindTrans.eulerAngles = euAngle;
                    }
                    _navAgent.Stop();
                }


                MoveToPosition(destPos);
            }


            // Beyond 10 units the soldier is warped rather than walked. The destination is the
            // slot itself if it lies on the walkable nav mesh, otherwise the nearest nav point
            // within 100. If neither exists, nothing happens.
            if (vel > (this.outOfCombatCorrectionDistance*this.outOfCombatCorrectionDistance))
            {
                if (GameUtil.IsPositionOnNavmesh(destPos, _navAgent.walkableMask))
                {
                    // Body and agent are moved together so the body does not slide across the gap
                    // in LateUpdate.
                    _navAgent.Warp(moveToFormationPos);
                    _transform.position = moveToFormationPos;
                }
                else
                {
                    NavMeshHit nav = new NavMeshHit();
                    if (NavMesh.SamplePosition(destPos, out nav, 100, _navAgent.walkableMask))
                    {
                        _navAgent.Warp(nav.position);
                        _transform.position = nav.position;
                    }
                }
            }
        }

        // Once the targeted formation is eliminated, the attack method drops to None. This ends
        // the ranged and siege loops at their next condition check.
        if (TheFormationCombatData.CurrentTarget != null && TheFormationCombatData.AttackMethod != EngagementType.None && TheFormationCombatData.CurrentTarget.IsEliminated())
        {
            TheFormationCombatData.AttackMethod = EngagementType.None;
        }

        // A volley starts only with a target, ranged method and a stationary formation. Battle
        // stance is shown unless a hit or shoot clip is playing, and only one ShootProjectiles
        // runs at a time.
        if (TheFormationCombatData.CurrentTarget != null && 
            TheFormationCombatData.AttackMethod == EngagementType.EngagementRanged && 
            _formationMove.IsMoving == false)
        {
            if (this.animation.IsPlaying("Hit") == false &&
                this.animation.IsPlaying("Shoot") == false)
            {
                PlayAnimationAndEffect("BattleS");
            }

            if (_rangedCoroutineStarted)
            {
                return;
            }

            if (TheMember.TheFormationMems.TheFpc.TheFormation.CanAttack())
            {
                _rangedCoroutineStarted = true;
                StartCoroutine(ShootProjectiles());
            }
        }
        else if ( TheFormationCombatData.AttackMethod == EngagementType.EngagementSiege &&
            _formationMove.IsMoving == false)
        {
            // The siege branch needs no current target formation. It aims at the combat data's
            // SiegePosition instead.
            if (this.animation.IsPlaying("Hit") == false &&
                this.animation.IsPlaying("Shoot") == false)
            {
                PlayAnimationAndEffect("BattleS");
            }

            if (_siegeCoroutineStarted)
            {
                return;
            }

            if (TheMember.TheFormationMems.TheFpc.TheFormation.CanAttack())
            {
                _siegeCoroutineStarted = true;
                StartCoroutine(SiegePosition());
            }
        }
    }

    /// <summary>
    /// Passes this member and its legacy animation component, with an optional playback speed.
    /// </summary>
    private void PlayAnimationAndEffect(string p, float playSpeed = 1)
    {
        AnimationManager.PlayAnimationAndEffect(TheMember, this.animation, p, playSpeed);
    }

    /// <summary>
    /// Runs after Update's movement. Units are grounded and posed every frame, while buildings are
    /// grounded once.
    /// </summary>
    void LateUpdate()
    {
        if (!IsBuildingUnit)
        {
            UpdateMemberTerrainHeightAndPose();
        }
        else
        {
            ShootRayForStaticTower();
        }
    }

    /// <summary>
    /// Waits the wind-up, then hits every living member of the target formation within AttackRadius
    /// that is not reacting and not immune. Only enemies whose offset has a forward component above
    /// 0.3 are struck. Without an effect manager nothing happens, and if this soldier was hit
    /// during the wind-up the strike is dropped.
    /// </summary>
    IEnumerator PlayAttackEffects(string atkName, float startTime, GameObject hitEffect, Member targetUnit, float contactDistance)
    {
        _pathFindTrans.LookAt(TargetUnit.GetPos());

        if (TheMember.TheEffectManager != null)
        {
            yield return new WaitForSeconds(startTime);

            if (_wasHit == false)
            {
                if (this.gameObject == targetUnit.gameObject)
                {
                    Debug.LogError("Why This Unit is fighting itself??");
                }

                Vector3 normalizedFacingDirection = Vector3.Normalize(targetUnit.GetPos() - this.GetPos());

                Vector3 pointOfImpact = this.GetPos() + (normalizedFacingDirection * contactDistance);

                if (normalizedFacingDirection == Vector3.zero)
                {
                    Debug.LogError("Why normalizedFacingDirection = zero");

                    Debug.LogError("targetUnit " + targetUnit.gameObject.name);
                    Debug.LogError("thisUnit " + this.gameObject.name);
                }

                // The attack clip plays only after the wind-up, sped up by attack speed.
                PlayAnimationAndEffect(atkName, TheMember.TheFormationMems.TheFpc.GetAttackSpeed());

                Formation targetFormation = TheFormationCombatData.GetCurrentTargetFormation();

                if (targetFormation == null)
                {
                    yield break;
                }

                List<Member> targetMembers = targetFormation.TheClientMemSpawner.MembersAlive;
                // Shared buffer, also cleared and refilled by RegisterNewTargetUnit.
                livingEnemyMembers.Clear();
                for (int i = 0; i < targetMembers.Count; i++)
                {
                    Member mem = targetMembers[i];
                    if (mem.TheMemAI.IsDead == false)
                    {
                        livingEnemyMembers.Add(mem);
                    }
                }

                for (int i = 0; i < livingEnemyMembers.Count; i++)
                {
                    float dist = Vector3.SqrMagnitude(GetPos() - livingEnemyMembers[i].TheMemAI.GetPos());

                    if (dist <= (TheAnimationData.AttackRadius*TheAnimationData.AttackRadius) &&
                        livingEnemyMembers[i].TheMemAI._wasHit == false &&
                        livingEnemyMembers[i].TheMemAI._canBeHit == true)
                    {
                        Vector3 forward = _transform.TransformDirection(Vector3.forward);
                        Vector3 toOther = livingEnemyMembers[i].TheMemAI.GetPos() - _transform.position;

                        // Dot of the unit forward vector with the offset. Enemies beside or behind
                        // score 0 or less and are skipped.
                        if (Vector3.Dot(forward, toOther) > 0.3f)
                        {
                            if (livingEnemyMembers[i].TheEffectManager != null)
                            {
                                livingEnemyMembers[i].TheEffectManager.PlayHitEffect(
                                    hitEffect, pointOfImpact, Quaternion.LookRotation(normalizedFacingDirection));
                            }
                            else
                            {
                                Debug.LogWarning("FIXEME: No MemberVisualEffectsManager for: " + livingEnemyMembers[i].gameObject.name);
                            }


                            // Stops the victim's current clip so Hit plays at once. The victim
                            // then cannot strike until its hit time passes, and it stays immune
                            // for that time plus 3 s. Every victim uses the chosen target's
                            // GetHitTotalTime.
                            livingEnemyMembers[i].gameObject.animation.Stop();
                            livingEnemyMembers[i].TheMemAI.PlayAnimationAndEffect("Hit");
                            livingEnemyMembers[i].TheMemAI._wasHit = true;
                            livingEnemyMembers[i].TheMemAI._getHitStart = Time.time;

                            livingEnemyMembers[i].TheMemAI._canBeHit = false;
                            livingEnemyMembers[i].TheMemAI._nextCanBeHitTime = Time.time +
                                targetUnit.TheMemAI.TheAnimationData.GetHitTotalTime + 3.0f;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Throttled to one attempt per 0.5 s. The throttle is spent even when the formation may not
    /// move. The destination is snapped to the nearest nav point within 100 and stays unchanged if
    /// none is found.
    /// </summary>
    void MoveToPosition(Vector3 pos)
    {
        if (_navUpdateAllowed == true)
        {
            _navUpdateAllowed = false;
            _nextnavUpdateTime = Time.time + _navUpdateInterval;

            if (!TheMember.TheFormationMems.TheFpc.TheFormation.CanMove())
            {
                return;
            }

            if (this._navAgent.enabled == false)
            {
                EnableNavAgent();
            }

            if (this._navObst.enabled == true)
            {
                this._navObst.enabled = false;
            }

            NavMeshHit nav = new NavMeshHit();

            if(NavMesh.SamplePosition(pos, out nav, 100, _navAgent.walkableMask))
            {
                _navAgent.destination = nav.position;
            }
        }

    }

    /// <summary>
    /// Must be set before Update runs for a non-building unit, since both movement branches read
    /// this transform.
    /// </summary>
    public void SetFormationPos(Transform pos)
    {
        _formationPos2D = pos;
    }

    public void SetParentFormation(Transform parentTransform)
    {
        _parentTransform = parentTransform;
    }

    public Transform GetParentFormation()
    {
        return _parentTransform;
    }

    public GameObject GetMyRagdoll()
    {
        return _myRagdoll;
    }

    public void SetMyRagdoll(GameObject obj)
    {
        _myRagdoll = obj;
    }

    /// <summary>
    /// Last proxy position that was raycast and whether that ray found ground.
    /// </summary>
    private class CacheRayResult
    {
        public Vector3 pos;
        public bool result;
    }

    private CacheRayResult _rayResult = new CacheRayResult();
    /// <summary>
    /// If the proxy has not moved since the last cast, the cached result is returned without
    /// casting. Otherwise it casts only when forced or before arrival, from 100 above down 200
    /// units. A hit drops the proxy to ground height and records the target point for the body.
    /// </summary>
    private bool ShootRayForNavAgent(bool shootAnyWay)
    {
        Vector3 pt3d = _pathFindTrans.position;

        if (_rayResult.pos == pt3d)
        {
            return _rayResult.result ;
        }

        if (shootAnyWay || _navAgent.pathStatus != NavMeshPathStatus.PathComplete || !(_navAgent.remainingDistance <= _navAgent.stoppingDistance))
        {
            RaycastHit hit;

            _rayResult.pos = pt3d;
            float height = 100;
            float distance = height * 2f;
            if (Physics.Raycast(new Vector3(pt3d.x, pt3d.y + height, pt3d.z), Vector3.down, out hit, distance, _terrainMask))
            {
                LastCacheRayPos = new Vector3(_pathFindTrans.position.x, hit.point.y, _pathFindTrans.position.z);
                _pathFindTrans.position = LastCacheRayPos;

                // A fresh ground point means the body has somewhere to move, so LateUpdate resumes
                // easing its rotation.
                _isUnitStopped = false;

                _rayResult.result = true;

                return true;
            }
        }

        _rayResult.result = false;

        return false;
    }

    /// <summary>
    /// Casts once per building. A nonzero mask marks the ground as found, and a miss leaves the
    /// position unchanged.
    /// </summary>
    private void ShootRayForStaticTower()
    {
        if(_terrainMask != 0)
        {
            return;
        }

        Vector3 pt3d = base.transform.position;

        _terrainMask = GameUtil.GetLayerMask(LayerEnum.TrooperPath) | GameUtil.GetLayerMask(LayerEnum.Terrain);

        RaycastHit hit;
        float height = 100;
        float distance = height * 2f;
        if (Physics.Raycast(new Vector3(pt3d.x, pt3d.y + height, pt3d.z), Vector3.down, out hit, distance, _terrainMask))
        {
            pt3d.y = hit.point.y;
            base.transform.position = pt3d;
        }
    }

    /// <summary>
    /// Puts the proxy on the formation slot, finds the ground at once, and places the body there
    /// without easing. It starts the run clip if the formation is already moving.
    /// </summary>
    internal void ConfigOnShow()
    {
        GameUtil.WarpNavAgentPos(_pathFindProxy, this._formationPos2D.position);

        _terrainMask = GameUtil.GetLayerMask(LayerEnum.TrooperPath) | GameUtil.GetLayerMask(LayerEnum.Terrain);
        LastCacheRayPos = _pathFindTrans.position;
        bool res = ShootRayForNavAgent(true);
        if (res)
        {
            _transform.position = LastCacheRayPos;
        }
        if (TheMember.TheFormationMems.IsFormationMoving())
        {
            PlayAnimationAndEffect("Run");
        }
    }

    /// <summary>
    /// The first call after Init sets the mask, forces a ray and snaps the body. Later calls ease
    /// the body toward the ground point at 5·dt per frame, about 8% of the gap at 60 fps. The
    /// rotation eases toward the proxy's facing only until the body arrives.
    /// </summary>
    void UpdateMemberTerrainHeightAndPose()
    {
        if (_terrainMask == 0)
        {
            _terrainMask = GameUtil.GetLayerMask(LayerEnum.TrooperPath) | GameUtil.GetLayerMask(LayerEnum.Terrain);
            LastCacheRayPos = _pathFindTrans.position;
            bool res = ShootRayForNavAgent(true);
            if (res)
            {
                _transform.position = LastCacheRayPos;
            }

            return;
        }

         ShootRayForNavAgent(false);

        float deltaTime = Time.deltaTime;

        float speed = deltaTime*5f;

        if (_transform.position != LastCacheRayPos)
        {
            _transform.position = Vector3.Lerp(_transform.position, LastCacheRayPos, speed);
        }
        else
        {
            _isUnitStopped = true;
        }

        if (_isUnitStopped == false)
        {
            speed = deltaTime *8f;
            Quaternion lookQuaternion = Quaternion.LookRotation(_pathFindTrans.forward);
            _transform.rotation = Quaternion.Lerp(_transform.rotation, lookQuaternion, speed);
        }
    }

    /// <summary>
    /// The ratio callers pass is divided by unit scale. For example, 0.8 at scale 2 plays the run
    /// clip at 0.4. Callers pass base speed, so the 2x or 3x catch-up speeds do not speed up the
    /// clip.
    /// </summary>
    void AnimateRun(float speed)
    {
        PlayAnimationAndEffect("Run", speed/_unitScaling);
    }

    public void SetMemberTargetPosCoords(Vector3 pos)
    {
    }

    public void SetMoveDirection(Vector3 vec)
    {
        this._desiredMovementDirection = vec;
    }

    public Vector3 GetMoveDirection()
    {
        return this._desiredMovementDirection;
    }

    public void SetFacingDirection(Vector3 vec)
    {
        this._desiredFacingDirection = vec;
    }

    public Vector3 GetFacingDirection()
    {
        return this._desiredFacingDirection;
    }

    public Team GetMyTeam()
    {
        return _myTeam;
    }

    public bool GetCombatSequenceOverride()
    {
        return _combatSequenceOverride;
    }

    public void SetCombatSequenceOverride(bool value)
    {
        _combatSequenceOverride = value;
    }

    public bool GetKnockBackOverride()
    {
        return _knockBackOverride;
    }

    public void SetKnockBackOverride(bool value)
    {
        _knockBackOverride = value;
    }

    /// <summary>
    /// The target must be non-null, because it is registered as being attacked by this member right
    /// after assignment.
    /// </summary>
    public void SetMemberTargetUnit(Member target)
    {
        TargetUnit = target;
        TargetUnit.AddAttacker(TheMember);
    }


    #region LifeAndDeath
    void RecurseAllColliders(bool value)
    {
        Collider[] gos = gameObject.GetComponentsInChildren<Collider>();
        for (int i = 0; i < gos.Length; i++)
        {
            gos[i].enabled = value;
        }
    }

    void RecurseAllRigidbodies(bool value)
    {
        Rigidbody[] gos = gameObject.GetComponentsInChildren<Rigidbody>();
        for (int i = 0; i < gos.Length; i++)
        {
            gos[i].isKinematic = value;
        }
    }

    void HideRenderer()
    {
        Renderer[] gos = gameObject.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < gos.Length; i++)
        {
            gos[i].enabled = false;
        }
    }

    /// <summary>
    /// On death, clears the melee and knock-back flags and hides the nav proxy. Revival does
    /// nothing here, because Init reactivates the proxy.
    /// </summary>
    void CheckDeathOrLife(bool dead)
    {
        if (dead)
        {
            _combatCoroutineStarted = false;
            _combatSequenceOverride = false;
            _knockBackOverride = false;
            _knockbackCoroutineStarted = false;

            if (_pathFindProxy != null && _pathFindProxy.activeSelf == true)
            {
                _pathFindProxy.SetActive(false);
            }
        }
    }

    #endregion

    /// <summary>
    /// Read through TheMember on every access, so it follows whatever combat data the member's
    /// formation control holds.
    /// </summary>
    private ClientFormationEngagementData TheFormationCombatData
    {
        get
        {
            return TheMember.TheFormationControl.TheCombatData;
        }
    }

    List<Member> livingEnemyMembers = new List<Member>();

    /// <summary>
    /// Picks the nearest living member of the target formation by squared distance and registers as
    /// its attacker. It returns false when there is no target formation or nobody is alive. If all
    /// are farther than about 1000 units, index stays 0 and the first living member is chosen.
    /// </summary>
    bool RegisterNewTargetUnit()
    {
        if (TheFormationCombatData.CurrentTarget == null)
        {
            return false;
        }

        Formation enemyForm = TheFormationCombatData.GetCurrentTargetFormation();

        if (enemyForm == null)
        {
            return false;
        }

        //Find closest enemy target
        List<Member> targetMembers = enemyForm.TheClientMemSpawner.MembersAlive;

        livingEnemyMembers.Clear();

        for (int i = 0; i < targetMembers.Count; i++)
        {
            Member mem = targetMembers[i];
            if(mem.TheMemAI.IsDead == false)
            {
                livingEnemyMembers.Add(mem);
            }
        }

        if (livingEnemyMembers.Count == 0)
        {
            return false;
        }

        float leastSqMag = 999999.0f;
        int index = 0;

        for (int i = 0; i < livingEnemyMembers.Count; i++)
        {
            float sqMag = Vector3.SqrMagnitude(GetPos() - livingEnemyMembers[i].TheMemAI.GetPos());

            if (sqMag < leastSqMag)
            {
                leastSqMag = sqMag;
                index = i;
            }
        }

        this.SetMemberTargetUnit(livingEnemyMembers[index]);

        return true;
    }

    #region MoreObsoleteCrap

    public void TriggerKnockBack(Vector3 vec, float attackerMass)
    {
        if (_knockbackCoroutineStarted == true)
        {
            return;
        }

        this._knockbackCoroutineStarted = true;

        float mass = attackerMass;

        // Knock-back applies only when the attacker is heavier than this soldier. An ignored
        // knock-back clears the started flag; otherwise it stays set, so later knock-backs return
        // early until KnockBackSequence clears it.
        if (mass <= MyImpactReceiver.Mass)
        {
            Debug.Log("KnockBack Ignored");
            this._knockbackCoroutineStarted = false;
            return;
        }

        // Pushes the impulse with the attacker's mass, then runs the timed sequence that holds the
        // knock-back override.
        MyImpactReceiver.AddImpact(vec, mass);

        this.StartCoroutine(KnockBackSequence());
    }

    /// <summary>
    /// The override holds the soldier in Update's combat branch and stops firing loops. After 0.5 s
    /// a zombie dies, with a ragdoll if a spawner exists. Otherwise the soldier slides along world
    /// X by up to 5 units per frame for KnockBackRecoveryTime seconds, never past KnockBackDistance
    /// in total.
    /// </summary>
    IEnumerator KnockBackSequence()
    {

        this._knockBackOverride = true;
        yield return new WaitForSeconds(0.5f);
        if (this.TheStatus == LifeStatus.Zombie)
        {
            // The IsDead setter does the unlinking, effect clearing and physics change before the
            // ragdoll swap below.
            this.TheStatus = LifeStatus.Dead;
            this.IsDead = true;
            if (TargetUnit != null)
            {
                TargetUnit.RemoveAttacker(TheMember);
            }
            if (this.TheMember.TheRagdollSpawner != null)
            {
                this.gameObject.SetActive(false);
                this.SetMyRagdoll(this.TheMember.TheRagdollSpawner.CreateRagdoll(TheMember.TheFormationMems.TheFpc.TheActorType));

                Debug.LogError("MemberEngagementClient Death B");
            }
            else
            {
                Debug.Log("MemberEngagementClient Death");
            }

            this._knockBackOverride = false;
            this._knockbackCoroutineStarted = false;
            this._combatSequenceOverride = false;
        }
        else
        {
            Debug.Log("Knockback change");
            float knockbackRecoveryTime = TheAnimationData.KnockBackRecoveryTime;
            float knockBackSpd = 5f;
            this._currDistanceKnockedBack = 0;
            while (knockbackRecoveryTime > 0)
            {
                // The last step is clamped so the total ends exactly at the limit. For example,
                // with distance 12 the steps are 5, 5, 2, then 0.
                if (this._currDistanceKnockedBack + knockBackSpd > TheAnimationData.KnockBackDistance)
                {
                    knockBackSpd = TheAnimationData.KnockBackDistance - this._currDistanceKnockedBack;
                }
                this.transform.Translate(new Vector3(knockBackSpd, 0), Space.World);
                this._currDistanceKnockedBack += knockBackSpd;
                knockbackRecoveryTime -= Time.deltaTime;
                yield return null;
            }

            this._knockBackOverride = false;
            this._knockbackCoroutineStarted = false;
        }
    }

    float _currDistanceKnockedBack = 0;
    /// <summary>
    /// Set when the body reaches the ground point and cleared on each new ground hit. While set,
    /// body rotation is no longer eased.
    /// </summary>
    public bool _isUnitStopped;
    /// <summary>
    /// Raycast mask for terrain. Zero means grounding has not run yet.
    /// </summary>
    int _terrainMask;
    /// <summary>
    /// Ground-height point under the proxy. The body eases toward it every LateUpdate.
    /// </summary>
    Vector3 LastCacheRayPos = Vector3.zero;

    /// <summary>
    /// Fires one volley at the formation captured at the start, then exits and clears the flag so
    /// Update can start the next. The steps are: match formation facing, pick a variant, wait 0.25
    /// to 0.6 s idle, play the shoot clip, wait, spawn, then wait out the clip. Death or the
    /// formation moving exits early and clears the flag.
    /// </summary>
    IEnumerator ShootProjectiles()
    {
		Formation target = TheFormationCombatData.CurrentTarget;
        float shootProjectileDelay = 0f;
        float shootAnimDelay = 0f;
        ProjectileMotionType flightType = ProjectileMotionType.None;

        while (TheFormationCombatData.AttackMethod == EngagementType.EngagementRanged &&
               TheStatus == LifeStatus.Alive &&
               this._combatSequenceOverride == false &&
               this._knockBackOverride == false &&
               _formationMove.IsMoving == false)
        {
            if (_pathFindTrans != null)
            {
                _pathFindTrans.rotation = TheMember.TheFormationMems.TheFpc.transform.rotation;
                Vector3 euAngle = _pathFindTrans.eulerAngles;
                euAngle.x = 0;
                euAngle.z = 0;
                _pathFindTrans.eulerAngles = euAngle;
                _transform.rotation = TheMember.TheFormationMems.TheFpc.transform.rotation;
            }

            RangedAnim rangedAnim = (RangedAnim)UnityEngine.Random.Range(0, 3);

            switch (rangedAnim)
            {
                case RangedAnim.FireA:
                    flightType = TheAnimationData.ProjectileFlightTypeA;
                    shootProjectileDelay = TheAnimationData.ShootProjectileDelayA;
                    shootAnimDelay = TheAnimationData.ShootAnimationTimeA;
                    break;
                case RangedAnim.FireB:
                    flightType = TheAnimationData.ProjectileFlightTypeB;
                    shootProjectileDelay = TheAnimationData.ShootProjectileDelayB;
                    shootAnimDelay = TheAnimationData.ShootAnimationTimeB;
                    break;
                case RangedAnim.FireC:
                    flightType = TheAnimationData.ProjectileFlightTypeC;
                    shootProjectileDelay = TheAnimationData.ShootProjectileDelayC;
                    shootAnimDelay = TheAnimationData.ShootAnimationTimeC;
                    break;

            }

            // Faster attacks shorten both waits. A 0.4 s projectile delay at attack speed 2
            // becomes 0.2 s.
            shootProjectileDelay *= (1.0f / TheMember.TheFormationMems.TheFpc.GetAttackSpeed());
            shootAnimDelay *= (1.0f / TheMember.TheFormationMems.TheFpc.GetAttackSpeed());

            float randomRecoveryDelay = UnityEngine.Random.Range(0.25f, 0.6f);

            while (randomRecoveryDelay > 0.0f)
            {
                if (IsDead)
                {
                    this._rangedCoroutineStarted = false;
                    yield break;
                }
                this.PlayAnimationAndEffect("Static");
                randomRecoveryDelay -= Time.deltaTime;
                yield return null;
            }

            // Static formations skip the shoot clip but still wait and fire.
            if (TheMember.TheFormationMems.TheFpc.IsStaticFormation == false)
            {
                this.PlayAnimationAndEffect("Shoot", TheMember.TheFormationMems.TheFpc.GetAttackSpeed());
            }


            // The animation timer also counts down during this wait, so the later wait covers only
            // the rest of the clip. For example, a 1.0 s clip with a 0.3 s release leaves 0.7 s.
            while (shootProjectileDelay > 0.0f)
            {
                if (IsDead)
                {
                    this._rangedCoroutineStarted = false;
                    yield break;
                }

                if (_formationMove.IsMoving == true)
                {
                    this._rangedCoroutineStarted = false;
                    yield break;
                }

                shootProjectileDelay -= Time.deltaTime;
                shootAnimDelay -= Time.deltaTime;

                yield return null;
            }

            if (_rangeSpawner == null)
            {
                GameUtil.Log1Red("Missing MemberRangedSpawnManager: " + this.gameObject.name);
            }
            else
            {
                _rangeSpawner.SpawnProjectile(target.gameObject, flightType);
            }

            while (shootAnimDelay > 0.0f)
            {
                if (IsDead)
                {
                    this._rangedCoroutineStarted = false;
                    yield break;
                }

                if (_formationMove.IsMoving == true)
                {
                    this._rangedCoroutineStarted = false;
                    yield break;
                }

                shootAnimDelay -= Time.deltaTime;
                yield return null;
            }

            if (this.animation.IsPlaying("Hit") == false &&
                this.animation.IsPlaying("Shoot") == false)
            {
                this.PlayAnimationAndEffect("BattleS");
            }

            this._rangedCoroutineStarted = false;

            yield break;
        }
    }

    /// <summary>
    /// Unlike the ranged volley, this keeps looping while siege conditions hold. It faces the siege
    /// position and fires at the formation's warning object only while the combat data reports no
    /// siege projectile fired yet. It clears the flag on every exit.
    /// </summary>
    IEnumerator SiegePosition()
    {
        float shootProjectileDelay = 0f;
        float shootAnimDelay = 0f;
        ProjectileMotionType flightType = ProjectileMotionType.HighAngle;

        while (
            TheFormationCombatData.AttackMethod == EngagementType.EngagementSiege &&
            TheStatus == LifeStatus.Alive &&
            this._combatSequenceOverride == false &&
            this._knockBackOverride == false &&
            _formationMove.IsMoving == false)
        {
            if (_pathFindTrans != null)
            {
                this._pathFindTrans.LookAt(TheFormationCombatData.SiegePosition);
                Vector3 euAngle = _pathFindTrans.eulerAngles;
                euAngle.x = 0;
                euAngle.z = 0;
                _pathFindTrans.eulerAngles = euAngle;

                // Here the body turns to the aim direction at once instead of easing in
                // LateUpdate.
                _transform.rotation = _pathFindTrans.rotation;
            }

            RangedAnim rangedAnim = (RangedAnim)UnityEngine.Random.Range(0, 3);

            switch (rangedAnim)
            {
                case RangedAnim.FireA:
                    flightType = TheAnimationData.ProjectileFlightTypeA;
                    shootProjectileDelay = TheAnimationData.ShootProjectileDelayA;
                    shootAnimDelay = TheAnimationData.ShootAnimationTimeA;
                    break;
                case RangedAnim.FireB:
                    flightType = TheAnimationData.ProjectileFlightTypeB;
                    shootProjectileDelay = TheAnimationData.ShootProjectileDelayB;
                    shootAnimDelay = TheAnimationData.ShootAnimationTimeB;
                    break;
                case RangedAnim.FireC:
                    flightType = TheAnimationData.ProjectileFlightTypeC;
                    shootProjectileDelay = TheAnimationData.ShootProjectileDelayC;
                    shootAnimDelay = TheAnimationData.ShootAnimationTimeC;
                    break;

            }

            shootProjectileDelay *= (1.0f / TheMember.TheFormationMems.TheFpc.GetAttackSpeed());
            shootAnimDelay *= (1.0f / TheMember.TheFormationMems.TheFpc.GetAttackSpeed());

            if (TheMember.TheFormationMems.TheFpc.IsStaticFormation == false)
            {
                this.PlayAnimationAndEffect("Shoot", TheMember.TheFormationMems.TheFpc.GetAttackSpeed() * this.TheAnimationData.SpellAnimSpeedMod);
            }


            while (shootProjectileDelay > 0.0f)
            {
                if (IsDead)
                {
                    this._siegeCoroutineStarted = false;
                    yield break;
                }

                if (_formationMove.IsMoving == true)
                {
                    this._siegeCoroutineStarted = false;
                    yield break;
                }

                shootProjectileDelay -= Time.deltaTime;
                shootAnimDelay -= Time.deltaTime;

                yield return null;
            }

            if (!TheFormationCombatData.HasFiredSiegeProjectile)
            {
                if (_rangeSpawner == null)
                {
                    GameUtil.Log1Red("Missing MemberRangedSpawnManager: " + this.gameObject.name);
                }
                else
                {
                    // Hands the spawner this formation's combat data on first use if it has none.
                    if (_rangeSpawner.TheCombatData == null)
                    {
                        _rangeSpawner.TheCombatData = TheFormationCombatData;
                    }

                    _rangeSpawner.SpawnProjectile(TheMember.TheFormationMems.TheFpc._spawnedWarning, flightType);
                }
            }

            while (shootAnimDelay > 0.0f)
            {
                if (IsDead)
                {
                    this._siegeCoroutineStarted = false;
                    yield break;
                }

                if (_formationMove.IsMoving == true)
                {
                    this._siegeCoroutineStarted = false;
                    yield break;
                }

                if (this.animation.IsPlaying("Hit") == false &&
                    this.animation.IsPlaying("Shoot") == false)
                {
                    this.PlayAnimationAndEffect("BattleS");
                }
                shootAnimDelay -= Time.deltaTime;

                yield return null;
            }

            yield return null;
        }

        _siegeCoroutineStarted = false;
    }

    /// <summary>
    /// Ordinal values 0 to 2, matched to Random.Range(0, 3) when picking a melee variant.
    /// </summary>
    private enum AttackAnim
    {
        AttackA,
        AttackB,
        AttackC
    };

    /// <summary>
    /// Ordinal values 0 to 2, matched to Random.Range(0, 3) when picking a projectile variant.
    /// </summary>
    private enum RangedAnim
    {
        FireA,
        FireB,
        FireC
    };

    /// <summary>
    /// With a combined prefab, the soldier is hidden and listed as available on its parent's
    /// CombinedUnitConfig, which the parent must have. Otherwise it is hidden, returned to the
    /// shared pool, and reparented under the dead-troops root.
    /// </summary>
    internal void TryRecycle(GameObject UnitPrefab, GameObject combinePrefab)
    {
        if (combinePrefab != null)
        {
            if (this.gameObject.activeSelf)
            {
                this.gameObject.SetActive(false);
            }
            Debug.LogError("hide me");
            this.gameObject.transform.parent.GetComponent<CombinedUnitConfig>().AvailableList.Add(this.gameObject);
        }
        else
        {

            if (this.gameObject.activeSelf)
            {
                this.gameObject.SetActive(false);
            }
            GameObjectPool.Singleton.RecycleGameObject(UnitPrefab, this.gameObject);
            GameUtil.AssignChildParent(this.gameObject, RootManager.Singleton.TheTroopUnitsRootDead);
        }

    }
    #endregion
    /// <summary>
    /// Moves the proxy, the ground point and the agent together. The body then eases to the new
    /// spot in LateUpdate rather than jumping.
    /// </summary>
    public void WarpToPosition(Vector3 position)
    {
        this._pathFindTrans.position = position;
        this.LastCacheRayPos = position;
        GameUtil.WarpNavAgentPos(_pathFindProxy, position);
    }

    /// <summary>
    /// When true, the soldier has no nav proxy and skips melee and regroup movement. Only grounding
    /// and the ranged or siege checks run.
    /// </summary>
    public bool IsBuildingUnit;
    public bool IsVisibleToPlayer;
    /// <summary>
    /// Set alongside the chosen melee variant. Without an effect manager it keeps its earlier
    /// value.
    /// </summary>
    private GameObject hitEffect;
    private bool _hasChosenAtkAnim = false;
    private bool _wasHit = false;
    private float _getHitStart = 0f;

    /// <summary>
    /// Turning the agent back on is followed by reapplying the flying area cost for flying
    /// formations.
    /// </summary>
    private void EnableNavAgent()
    {
        _navAgent.enabled = true;

        if (TheMember.TheFormationMems.TheFpc.TheFormationStats.TheTraits.HasFlying)
        {
            this._navAgent.SetLayerCost(4, 1.0f); // This is the flying layer cost
        }
    }

    /// <summary>
    /// Cleared by an attacker when it strikes this soldier and restored by Update once
    /// _nextCanBeHitTime passes.
    /// </summary>
    private bool _canBeHit = true;
}
