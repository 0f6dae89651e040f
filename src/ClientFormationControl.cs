/*
 * Drives one formation on the client. It turns MoveTo and Attack input into commands sent to the
 * server, draws the nav-mesh path toward the current goal, and keeps local engagement bookkeeping
 * in sync with target updates. Update handles chasing a selected target and the press, hold and
 * release move gesture. Once spawning is done, LateUpdate recomputes the engagement flags from the
 * AttackingFormations list. OnFormationTargetProperty adds this controller to the target
 * controller's attacker list and removes it from the previous target's list, so instances change
 * each other's lists. HandleUnitAttrition makes the spawned figures match a squad count, and
 * static fields such as the line shader, the combat manager object and the move constraint are
 * shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Client only data.
/// </summary>
public class ClientFormationControl : MonoBehaviour
{
    #region Unit movement
    /// <summary>
    /// Pushes back the shared move constraint's next selection time. It does nothing until some
    /// instance's Awake has created the constraint.
    /// </summary>
    public static void Use()
    {
        if (moveConstraint != null)
        {
            moveConstraint.SetNextSelectionTime();
        }
    }


    /// <summary>
    /// DrawPath uses the agent and path buffer to compute the route shown by lineRenderer, and
    /// stops the agent right after each query.
    /// </summary>
    NavMeshAgent navAgent = null;
    NavMeshPath displayPath = null;
    LineRenderer lineRenderer = null;

    public FormationMemSpawner TheMemSpawner = null;
    public ClientFormationEngagementData TheCombatData = new ClientFormationEngagementData();
    public FormationType FormationLayout = FormationType.Circle;
    /// <summary>
    /// Goal the path is drawn toward. While chasing, this is the selected target's position;
    /// otherwise it is the slot position chosen by OnButtonMove.
    /// </summary>
    public Vector3 targetPos = Vector3.zero;
    /// <summary>
    /// Set by OnButtonAttack or OnFormationTargetProperty. Update drops it once it stops being
    /// visible.
    /// </summary>
    public Formation SelectedTarget = null;
    FormationPropertyConfigurator _myfpc = null;
    FormationUnitStat _fus = null;
    public int meleeKillNum = 0;
    static GameObject CombatManagerObj = null;
    GameObject _formationlGroupObj = null;
    FormationControlGroup _fGroup = null;
    public GameObject DebugTarget;
    /// <summary>
    /// Yaw in degrees, taken from the destination marker when a move is released after the player
    /// dragged a direction.
    /// </summary>
    public float DestRotY = 0.0f;
    public Transform DestTransform = null;
    /// <summary>
    /// Time.time of the last MoveTo press. Holding more than 0.25 s past it switches the gesture
    /// into direction setting.
    /// </summary>
    float _holdMoveBtnStartTime = -1;
    /// <summary>
    /// Becomes true once the current MoveTo hold has lasted long enough to aim the marker. On
    /// release it decides whether a yaw or -1 is sent.
    /// </summary>
    bool _cilentSetDir = false;
    /// <summary>
    /// Set on MoveTo press and cleared on release, so the hold and release handling only runs for a
    /// gesture that started on this formation.
    /// </summary>
    bool _isIssuingMoveCommand = false;
    /// <summary>
    /// Static, so every instance shares the constraint created by the most recent Awake.
    /// </summary>
    static ControllerConstraint moveConstraint = null;
    #endregion


    #region Unit control and formation setup
    Transform _transform = null;
    #endregion

    #region Unity functions

    /// <summary>
    /// Shared by all instances and looked up only while still null. Each instance still builds its
    /// own material from it.
    /// </summary>
    static Shader LineShader = null;

    /// <summary>
    /// Renderer of the destination marker, shown only while a MoveTo hold is aiming.
    /// </summary>
    MeshRenderer destMeshRender = null;

    /// <summary>
    /// Caches components and scene objects. Update, LateUpdate and DrawPath use _transform,
    /// lineRenderer, _fGroup and DestTransform without null checks, so these lookups must succeed
    /// here.
    /// </summary>
    void Awake()
    {
        _transform = transform;
        navAgent = this.GetComponent(typeof(NavMeshAgent)) as NavMeshAgent;
        displayPath = new NavMeshPath();
        lineRenderer = this.GetComponentInChildren(typeof(LineRenderer)) as LineRenderer;
        TheMemSpawner = this.GetComponent(typeof(FormationMemSpawner)) as FormationMemSpawner;

        _myfpc = this.gameObject.GetComponent(typeof(FormationPropertyConfigurator)) as FormationPropertyConfigurator;

        //Shared initialization
        if (LineShader == null)
        {
            LineShader = Shader.Find("SolidColor");
        }
        if (LineShader == null)
        {
            Debug.LogError("Shader SolidColor cannot be find");
        }

        lineRenderer.sharedMaterial = new Material(LineShader);
        // A mid-grey, fully opaque colour goes on both the material and the vertex colours, with a
        // line width of 4 at both ends.
        float color = 0.5f;
        lineRenderer.material.SetColor("_Color", new Color(color, color, color, 1f));
        lineRenderer.SetColors(new Color(color, color, color, 1f), new Color(color, color, color, 1f));
        lineRenderer.SetWidth(4.0f, 4.0f);
        lineRenderer.receiveShadows = false;
        lineRenderer.castShadows = false;

        if (CombatManagerObj == null)
        {
            // Found by tag only while the static field is null, then kept for later instances.
            CombatManagerObj = GameObject.FindGameObjectWithTag("Combat Manager");
        }
        _formationlGroupObj = GameUtil.FindObject("FormationControlGroup");
        _fGroup = _formationlGroupObj.GetComponent<FormationControlGroup>();

        GameObject destObj = GameUtil.FindObject("DestObj");
        DestTransform = destObj.transform;

        destObj.layer = (int)LayerEnum.GroundMarker;

        destMeshRender = destObj.GetComponent<MeshRenderer>();

        // Each Awake replaces the shared static constraint with a new one.
        moveConstraint = new ControllerConstraint();
    }

    /// <summary>
    /// Fetches the stats for the formation's actor type. Update retries this lookup while _fus is
    /// still null.
    /// </summary>
    void Start()
    {
        _fus = FormationDataMB.Singleton.GetFormationStat(_myfpc.TheFormation.TheActorType);
    }


    /// <summary>
    /// Compares horizontal distance only, squared against 9. For example, an offset of (2, 5, 2)
    /// has its y dropped, giving 8 &lt; 9, so it counts as near.
    /// </summary>
    bool IsNearTargetPos()
    {
        Vector3 dstVector = targetPos - _transform.position;
        dstVector.y = 0;
        return (dstVector.sqrMagnitude < (3.0f * 3.0f));
    }


    /// <summary>
    /// Each frame, chases a selected target or finishes a plain move. Then, if this formation is
    /// controllable, turns MoveTo and Attack commands into a move gesture or a targeting coroutine.
    /// </summary>
    void Update()
    {
        // Moon actors and formations with no Formation object skip both the path display and input
        // handling.
        if (_myfpc.TheActorType == ActorEnum.Moon)
        {
            return;
        }


        if (_myfpc.TheFormation == null)
        {
            return;
        }

        // While targeting is active or a card is being used, nothing below runs, including the
        // path display.
        if (TargetingManager.Singleton.IsTargeting || CardHandTray.Singleton.IsUsingCard)
        {
            return;
        }

        if (SelectedTarget != null)
        {
            if (SelectedTarget.IsVisible())
            {
                if (_fus == null)
                {
                    _fus = FormationDataMB.Singleton.GetFormationStat(_myfpc.TheFormation.TheActorType);
                }
                targetPos = SelectedTarget.GetPosition();

                // Reach is the larger of melee and ranged range, with a floor of 1. Melee 2 and
                // ranged 0 give 2, which is compared squared (4) against the full 3D offset.
                int combatRange = Mathf.Max(_fus.MeleeAttackRange, _fus.RangeAttackRange);
                combatRange = Mathf.Max(combatRange, 1);

                if ((targetPos - _transform.position).sqrMagnitude <= combatRange * combatRange)
                {
                    // Within reach, the path line is cleared and the moving flag is reset.
                    CancelMovementIndication();
                }
                else
                {
                    TheCombatData.isMovingToPlayerTarget = true;
                    DrawPath(targetPos);
                }
            }
            else
            {
                // A target that is no longer visible is dropped and its path is cleared.
                SelectedTarget = null;
                CancelMovementIndication();
            }
        }
        else if (TheCombatData.isMovingToPlayerTarget)
        {
            // A plain move ends once the formation is within 3 units of targetPos horizontally.
            if (IsNearTargetPos())
            {
                CancelMovementIndication();
            }
            else
            {
                DrawPath(targetPos);
            }
        }
        // Input is handled only during gameplay, for formations in the player's control list, and
        // only when unit selection, in-game control and card use allow it.
        if (GameUtil.TheGameStatus == GameStatus.Gameplay
            && ClientManager.Singleton.IsFormationInControlList(_myfpc.TheFormation)
            && !FormationPortraitHUDAgentManager.Singleton.UnitSelectionActive
            && GameUtil.IsInGameControlAvailable
            && !CardHandTray.Singleton.IsUsingCard
            )
        {
            if (CommandManager.Singleton.GetCommandDown("MoveTo", false))
            {
                _holdMoveBtnStartTime = Time.time;

                GridManager gm = GridManager.Singleton;
                RaycastHit hitInfo;

                // Casts straight down, up to 1000 units, from the tile selector's ray origin
                // against the grid-interaction layer. The hit is then snapped to the nav mesh
                // within 50 units using this formation's walkable mask.
                if (Physics.Raycast(gm.TheTileSelectorManager.RaycastOrigin.position,
                        Vector3.down, out hitInfo,
                        1000, GameUtil.GetLayerMask(LayerEnum.GridInteract)))
                {
                    NavMeshHit navMeshHit = new NavMeshHit();
                    NavMesh.SamplePosition(hitInfo.point,
                        out navMeshHit, 50,
                        _myfpc.TheNavMeshAgent.walkableMask);

                    DestTransform.position = navMeshHit.position;

                    FormationsCursorManager.Singleton.StickMeToGround(DestTransform);
                    moveConstraint.SetNextSelectionTime();

                }

                // The gesture starts even when the raycast misses; in that case the marker keeps
                // its previous position.
                _isIssuingMoveCommand = true;
            }

            if (_isIssuingMoveCommand)
            {
                if (CommandManager.Singleton.GetCommand("MoveTo", false))
                {
                    // A hold longer than 0.25 s after the press aims the marker. A shorter tap
                    // leaves _cilentSetDir false.
                    if (Time.time - _holdMoveBtnStartTime > 0.25)
                    {
                        _cilentSetDir = true;

                        destMeshRender.enabled = true;

                        //rotate to face current mouse position
                        GridManager gm = GridManager.Singleton;
                        // The marker turns to face the tile selector, then pitch and roll are
                        // zeroed so only yaw remains.
                        DestTransform.LookAt(gm.TheTileSelectorManager.transform.position);

                        DestTransform.eulerAngles = new Vector3(0, DestTransform.eulerAngles.y, 0);

                        moveConstraint.SetNextSelectionTime();
                    }
                }
                else if (CommandManager.Singleton.GetCommandUp("MoveTo", false))
                {
                    // Release hides the marker and sends the facing: the marker's yaw after an
                    // aiming hold, or -1 after a tap.
                    destMeshRender.enabled = false;

                    if (_cilentSetDir)
                    {
                        DestRotY = DestTransform.rotation.eulerAngles.y;
                        SetDestRotation(DestRotY);
                    }
                    else
                    {
                        SetDestRotation(-1);
                    }

                    if (_isIssuingMoveCommand)
                    {
                        // OnButtonMove picks the real destination and sends the move. The
                        // destination mark and the sound that follow use the updated targetPos.
                        OnButtonMove();
                    }

                    // Both flags are reset so the next press starts a fresh gesture.
                    _cilentSetDir = false;

                    _isIssuingMoveCommand = false;

                    FormationsCursorManager.Singleton.MarkDest(targetPos);

                    GlobalSoundManager.PlayUnitSound(_myfpc, UnitSoundEnum.MoveUnit);

                }
            }

            // Attack is ignored in map mode or when the formation cannot attack. Otherwise
            // TargetingManager runs a coroutine that is given OnButtonAttack as its callback.
            if (CommandManager.Singleton.GetCommandDown("Attack", false)
                && !GridManager.Singleton.MapMode
                && _myfpc.TheFormation.CanAttack()
                )
            {
                moveConstraint.SetNextSelectionTime();
                StartCoroutine(TargetingManager.Singleton.AutoAttackTarget(new TargetingManager.SendAttackMethod(
                    OnButtonAttack
                    )));
            }
        }

    }

    /// <summary>
    /// Skipped while members are spawning. HandleCombatData runs first because HandleInCloseCombat
    /// reads the IsEngagedByMelee flag it refreshes.
    /// </summary>
    void LateUpdate()
    {
        if (TheMemSpawner.IsSpawning)
        {
            return;
        }

        HandleCombatData();
        HandleInCloseCombat();
    }
    #endregion

    /// <summary>
    /// Starts true, so a first call with true changes nothing. Calls made before visuals are
    /// configured are ignored without updating this flag, so a later call still applies.
    /// </summary>
    bool LastVisible = true;
    public void ToggleFormationVisuals(bool active)
    {
        if (!TheMemSpawner.VisualsConfigured)
        {
            return;
        }
        if (LastVisible != active)
        {
            LastVisible = active;
            for (int i = 0; i < TheMemSpawner.MembersAlive.Count; i++)
            {
                TheMemSpawner.MembersAlive[i].SetVisualVisible(active);
            }
        }
    }

    #region Unit movement

    /// <summary>
    /// First vertex of the drawn path. Vector3.zero means unset, and DrawPath then seeds it from
    /// the current position.
    /// </summary>
    public Vector3 PathStartPos = Vector3.zero;
    Vector3 pathNodeOffSetY = new Vector3(0f, 0.5f, 0f);

    /// <summary>
    /// Ends the movement indication: clears the moving flag, resets the path's start point to the
    /// current position and empties the line.
    /// </summary>
    public void CancelMovementIndication()
    {
        TheCombatData.isMovingToPlayerTarget = false;
        PathStartPos = _transform.position;
        lineRenderer.SetVertexCount(0);
    }
    #endregion


    public short TheNetId
    {
        get
        {
            return (short)_myfpc.TheFormation.NetId;
        }
    }

    
    /// <summary>
    /// Sends this formation to its slot in the control group, then points each alive member at the
    /// current tile node. Static formations only log and return.
    /// </summary>
    void OnButtonMove()
    {
        if (_myfpc.IsStaticFormation)
        {
            Debug.Log("building cannot move");
            return;
        }

        GridManager gm = GridManager.Singleton;
        if (gm != null && gm.Map != null)
        {
            // The formation's index in the control list picks its slot, so formations moved
            // together each get their own position from FormationPositions.
            int squadNumInControlList = ClientManager.Singleton.IndexInFormationControlList(_myfpc.TheFormation);
            targetPos = _fGroup.FormationPositions[squadNumInControlList].position;
            SelectedTarget = null;
            TheCombatData.isMovingToPlayerTarget = true;

            // One command object is created on first use and reused for every move this instance
            // sends.
            if (TheMoveToCmd == null)
            {
                TheMoveToCmd = new FormationMoveToCmd();
            }
            TheMoveToCmd.mPos.Data = targetPos;
            TheMoveToCmd.mNetid.Data = TheNetId;
            ClientManager.Singleton.SendToServer(TheMoveToCmd);


            Use();
        }
        else
        {
            return;
        }


        // Members are retargeted only when a tile node is current and spawning has finished. The
        // server command has already been sent either way.
        if (TheMemSpawner)
        {
            if (gm == null)
            {
                return;
            }

            if (gm.CurrentTileNode == null)
            {
                return;
            }

            if (TheMemSpawner.IsSpawning)
            {
                return;
            }

            for (int i = 0; i < TheMemSpawner.MembersAlive.Count; i++)
            {
                MemberEngagementClient mem = TheMemSpawner.MembersAlive[i].TheMemAI;
                // Members aim at the current tile node's position, which can differ from the slot
                // stored in targetPos.
                mem.SetMemberTargetPosCoords(gm.CurrentTileNode.transform.position);
            }
        }
    }

    /// <summary>
    /// Point the lineRenderer to the target position
    /// </summary>
    /// <param name="targetPos"></param>
    void DrawPath(Vector3 targetPos)
    {
        // Throttles with a bitmask: the line is rebuilt only when bits 0 and 2 of the frame count
        // are clear. That is frame counts 0 and 2 modulo 8, or two frames in eight.
        if ((Time.frameCount & 5) != 0)
        {
            return;
        }

        // Only formations of the army in control show a path.
        if (_myfpc.TheFormation.TheArmy != ClientManager.Singleton.ArmyInControl)
        {
            return;
        }

        if (!TheCombatData.isMovingToPlayerTarget)
        {
            return;
        }

        if (IsNearTargetPos())
        {
            return;
        }

        // The agent is asked for a path to the goal and then stopped right away, so it only
        // supplies the corners drawn below.
        navAgent.SetDestination(targetPos);
        displayPath = navAgent.path;
        navAgent.Stop(true);

        if (displayPath.corners.Length > 0)
        {
            lineRenderer.SetVertexCount(displayPath.corners.Length);
            for (int i = 0; i < displayPath.corners.Length; i++)
            {
                if (i != 0)
                {
                    lineRenderer.SetPosition(i, displayPath.corners[i] + pathNodeOffSetY);
                }
                else
                {
                    // The first vertex eases toward the formation's position by 5% per drawn
                    // frame. For example, a start of (10, 0, 0) and a position of (20, 0, 0) give
                    // 10.5 on x.
                    if (PathStartPos == Vector3.zero)
                    {
                        PathStartPos = _transform.position;
                    }
                    PathStartPos = PathStartPos * 0.95f + 0.05f * _transform.position;
                    lineRenderer.SetPosition(i, PathStartPos + pathNodeOffSetY);
                }
            }
        }
    }

    #region Client formation attacking
    /// <summary>
    /// Handles a target chosen by the attack coroutine. Re-selecting the formation already held in
    /// melee does nothing.
    /// </summary>
    public void OnButtonAttack(Formation f)
    {
        if (_myfpc.TheFormation.IsMeleeEngaged
            && SelectedTarget == f)
        {
            return;
        }




        SelectedTarget = f;

        FormationsCursorManager.Singleton.MarkAttack(SelectedTarget.GetPosition());

        GlobalSoundManager.PlayUnitSound(_myfpc, UnitSoundEnum.Attack);


        TheCombatData.isMovingToPlayerTarget = true;
        // GridManager's FollowTarget is set to the chosen formation.
        GridManager.Singleton.FollowTarget = f.gameObject;

        // An attack command naming f is sent for every formation in the control list, not only
        // this one, each with a fresh command object.
        List<Formation> formationsInControl = ClientManager.Singleton.GetFormationsInControl();
        for (int i = 0; i < formationsInControl.Count; i++)
        {

            FormationAttackFormationCmd cmd = new FormationAttackFormationCmd();
            Debug.Log(f.GetType());
            cmd.mTargetFormationId.Data = (short)f.NetId;
            cmd.mNetid.Data = (short)formationsInControl[i].NetId;
            ClientManager.Singleton.SendToServer(cmd);
        }
    }

    /// <summary>
    /// Recomputes both engaged-by flags from scratch. Any melee entry sets IsEngagedByMelee, any
    /// other entry sets IsEngagedByRange, and an empty list leaves both false.
    /// </summary>
    void HandleCombatData()
    {
        //Melee and Range Engagement Updates
        TheCombatData.IsEngagedByMelee = false;
        TheCombatData.IsEngagedByRange = false;
        for (int q = 0; q < TheCombatData.AttackingFormations.Count; q++)
        {
            if (TheCombatData.AttackingFormations[q].TypeOfEngagement == EngagementType.EngagementMelee)
            {
                TheCombatData.IsEngagedByMelee = true;
            }
            else
            {
                TheCombatData.IsEngagedByRange = true;
            }
        }
    }

    /// <summary>
    /// Applies a target update. It resolves the id through NetEntitySystem, records the previous
    /// target when the target changes, and keeps this controller's entry in the target's
    /// AttackingFormations list matching the new target and engagement type.
    /// </summary>
    public void
        OnFormationTargetProperty(FormationTargetProperty ftp)
    {
        int targetFormationId = ftp.mTargetFormationId.Data;
        bool isMeleeTarget = ftp.mIsMeleeTarget.Data;
        NetObjectInfo objInfo = NetEntitySystem.Singleton.GetNetEntityInfo(targetFormationId);
        Formation target = null;
        // An unknown id leaves target null, which takes the clearing branch below.
        if (objInfo != null)
        {
            target = (objInfo.TheConfigurator as FormationPropertyConfigurator).TheFormation;
        }
        SelectedTarget = target;
        // PreviousTarget changes only when the target actually changes, so a repeated update keeps
        // the older previous target.
        if (TheCombatData.CurrentTarget != target)
        {
            TheCombatData.PreviousTarget = TheCombatData.CurrentTarget;
            TheCombatData.CurrentTarget = target;
        }

        EngagementType engagementType = isMeleeTarget ? EngagementType.EngagementMelee : EngagementType.EngagementRange;

        // With a null target, AttackMethod keeps its old value here; the clearing branch below
        // then sets it to None.
        if (TheCombatData.CurrentTarget != null)
        {
            TheCombatData.AttackMethod = engagementType;
        }
        Formation targetFormation = TheCombatData.GetCurrentTargetFormation();
        if (TheCombatData.CurrentTarget != null && targetFormation != null)
        {
            ClientFormationControl targetFormationClient = targetFormation.TheClientController;
            AttackingFormation engagementObj = new AttackingFormation();
            engagementObj.TheFormationControl = this;
            engagementObj.TypeOfEngagement = TheCombatData.AttackMethod;

            bool foundAlreadyEngaged = false;
            // Entries stay unique per attacking controller. An entry with the same controller and
            // type is left alone, while one with the same controller but a different type is
            // removed and re-added at the end with the new type.
            List<AttackingFormation> tcd = targetFormationClient.TheCombatData.AttackingFormations;
            for (int q = 0; q < tcd.Count; q++)
            {
                AttackingFormation eo = tcd[q];
                if (eo.TheFormationControl == engagementObj.TheFormationControl &&
                    eo.TypeOfEngagement == engagementObj.TypeOfEngagement)
                {
                    foundAlreadyEngaged = true;
                    break;
                }
                else if (eo.TheFormationControl == engagementObj.TheFormationControl &&
                    eo.TypeOfEngagement != engagementObj.TypeOfEngagement)
                {
                    Debug.Log("Swapping engagement types");
                    foundAlreadyEngaged = true;
                    tcd.RemoveAt(q);
                    tcd.Add(engagementObj);
                    break;
                }
            }
            if (!foundAlreadyEngaged)
            {
                targetFormationClient.TheCombatData.AttackingFormations.Add(engagementObj);
                // An attacker and target on the same team are reported with error logs, but the
                // entry is still recorded.
                if (targetFormationClient.TheMemSpawner.TheFpc.TheFormation.GetTeam() == engagementObj.TheFormationControl.TheMemSpawner.TheFpc.TheFormation.GetTeam())
                {
                    Debug.LogError("XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXSTOP*****************************");
                    Debug.LogError("XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXSTOP*****************************");
                }
            }

            // This controller's entry is then removed from the previous target's list, if there is
            // a previous target.
            Formation previousTargetFormation = TheCombatData.GetPreviousTargetFormation();
            if (previousTargetFormation != null)
            {
                ClientFormationControl previousTargetClient = previousTargetFormation.TheClientController;
                previousTargetClient.RemoveAttackerFormation(this);
            }

            // For melee, each of this formation's members is given its nearest defender.
            if (TheCombatData.CurrentTarget != null && TheCombatData.AttackMethod == EngagementType.EngagementMelee)
            {
                HandleIndividualUnitTargetsGroup(TheCombatData.GetCurrentTargetFormation());
            }
        }
        else if (TheCombatData.CurrentTarget == null)
        {
            // Clearing sets AttackMethod to None and removes this controller from the previous
            // target's attacker list. After a change, that previous target is the one just
            // cleared.
            TheCombatData.CurrentTarget = null;
            TheCombatData.AttackMethod = EngagementType.None;
            if (TheCombatData.PreviousTarget != null)
            {
                Formation previousTargetFormation = TheCombatData.GetPreviousTargetFormation();
                if (previousTargetFormation != null)
                {
                    ClientFormationControl previousTargetClient = previousTargetFormation.TheClientController;
                    previousTargetClient.RemoveAttackerFormation(this);
                }
            }
        }
    }

    /// <summary>
    /// Removes only the first entry for the given attacker. The add path in
    /// OnFormationTargetProperty avoids duplicate entries for one attacker.
    /// </summary>
    public void RemoveAttackerFormation(ClientFormationControl attacker)
    {
        List<AttackingFormation> tcd = TheCombatData.AttackingFormations;
        for (int q = 0; q < tcd.Count; q++)
        {
            AttackingFormation eo = tcd[q];
            if (eo.TheFormationControl == attacker)
            {
                tcd.RemoveAt(q);
                break;
            }
        }
    }
    #endregion Client formation attacking


    /// <summary>
    /// True when a melee attacker is recorded or this formation's own current engagement is melee;
    /// false otherwise.
    /// </summary>
    public void HandleInCloseCombat()
    {
        TheCombatData.InCloseCombat = false;
        //This attackerFormation attacking is false, but something else might be attacking same target
        if (TheCombatData.IsEngagedByMelee)
        {
            TheCombatData.InCloseCombat = true;
        }
        if (TheCombatData.CurrentTarget != null && TheCombatData.AttackMethod == EngagementType.EngagementMelee)
        {
            TheCombatData.InCloseCombat = true;
        }
    }

    #region Unit attrition
    /// <param name="squadCount">Squad count.</param>
    public void HandleUnitAttrition(int squadCount)
    {
        if (_myfpc.TheActorType == ActorEnum.Moon)
        {
            return;
        }

        if (TheMemSpawner.IsSpawning)
        {
            return;
        }

        // CurrentFigures is lowered before counting, so the kill count below uses the new total.
        if (TheMemSpawner.CurrentFigures > squadCount)
        {
            TheMemSpawner.CurrentFigures = squadCount;
            int aliveMems = 0;
            for (int i = 0; i < TheMemSpawner.MembersAlive.Count; i++)
            {
                if (TheMemSpawner.MembersAlive[i].TheMemAI.TheStatus == LifeStatus.Alive)
                {
                    aliveMems++;
                }
            }

            // Kills are counted against members actually alive. Example: 8 alive and a new count
            // of 5 kills 3, taken from the lowest indexes whose members are Alive.
            int memsToKill = aliveMems - TheMemSpawner.CurrentFigures;

            for (int i = 0; i < TheMemSpawner.MembersAlive.Count && memsToKill > 0; i++)
            {
                if (i < TheMemSpawner.MembersAlive.Count)
                {
                    MemberEngagementClient mem = TheMemSpawner.MembersAlive[i].TheMemAI;
                    if (mem.TheStatus == LifeStatus.Alive)
                    {
                        memsToKill--;
                        mem.TheStatus = LifeStatus.Dead;
                        mem.IsDead = true;
                        // Removal shifts later members down, so i steps back onto the next one.
                        TheMemSpawner.MembersAlive.Remove(mem.TheMember);
                        i--;
                        // A ragdoll is created only when the member has a ragdoll spawner.
                        RagdollSpawner rs = mem.TheMember.TheRagdollSpawner;
                        if (rs)
                        {
                            mem.SetMyRagdoll(rs.CreateRagdoll(TheMemSpawner.TheFpc.TheActorType));
                        }
                    }
                }
            }
        }
        else if (TheMemSpawner.CurrentFigures < squadCount)
        {
            // Each missing figure spawns into the first null slot of AllMembers. When no slot is
            // null, that round spawns nothing, yet CurrentFigures still becomes squadCount. For
            // example, 5 figures and a count of 8 run three spawn rounds.
            int memsToSpawn = squadCount - TheMemSpawner.CurrentFigures;

            for (int i = 0; i < memsToSpawn; i++)
            {
                for (int j = 0; j < TheMemSpawner.AllMembers.Count; j++)
                {
                    Member currentMember = TheMemSpawner.AllMembers[j];
                    if (currentMember == null)
                    {
                        TheMemSpawner.SpawnUnitAt(j);
                        break;
                    }
                }
            }

            TheMemSpawner.CurrentFigures = squadCount;
        }
    }

    #region Melee Attrition
    /// <summary>
    /// Marks memsToKill members as Zombie one at a time, each round choosing the Alive member with
    /// the most HitsSustained, and counts each one in meleeKillNum.
    /// </summary>
    void
        MeleeAttrition(int memsToKill)
    {
        if (TheMemSpawner.IsSpawning)
        {
            return;
        }

        for (int y = 0; y < memsToKill; y++)
        {
            Member unitMemModel = TheMemSpawner.MembersAlive[0];
            int currHighHits = 0;


            // The default pick is the last Alive member in the list. If no member is Alive, the
            // method stops.
            bool foundvunit = false;
            for (int i = 0; i < TheMemSpawner.MembersAlive.Count; i++)
            {
                Member unitMem = TheMemSpawner.MembersAlive[i];
                if (unitMem.TheMemAI.TheStatus == LifeStatus.Alive)
                {
                    unitMemModel = unitMem;
                    currHighHits = unitMem.TheMemAI.HitsSustained;
                    foundvunit = true;
                }
            }
            if (!foundvunit)
            {
                Debug.Log("DEFAULT NOT FOUND");
                return;
            }

            // Only strictly higher hits replace the pick. On ties, the default keeps its place if
            // it shares the top value; otherwise the earliest top member wins.
            for (int i = 0; i < TheMemSpawner.MembersAlive.Count; i++)
            {
                Member unitMem = TheMemSpawner.MembersAlive[i];
                if (unitMem.TheMemAI.TheStatus != LifeStatus.Alive)
                {
                    continue;
                }
                int memModelhits = unitMem.TheMemAI.HitsSustained;
                if (memModelhits > currHighHits)
                {
                    currHighHits = memModelhits;
                    unitMemModel = unitMem;
                }
            }
            //is one of our minions
            List<Member> offMems = unitMemModel.TheMemAI.IndividualAttackers;
            if (offMems.Count > 0)
            {
                int mostHits = 10000;

                for (int i = 0; i < offMems.Count; i++)
                {
                    Member mem = offMems[i];
                    int holder = mem.TheMemAI.HitsSustained;
                    if (holder < mostHits)
                    {
                        mostHits = holder;
                    }
                }
            }
            else//offensive is a formation with ranks
            {
                List<AttackingFormation> attackers = new List<AttackingFormation>();
                for (int i = 0; i < TheCombatData.AttackingFormations.Count; i++)
                {
                    if (TheCombatData.AttackingFormations[i].TypeOfEngagement == EngagementType.EngagementMelee)
                    {
                        attackers.Add(TheCombatData.AttackingFormations[i]);
                    }
                }
                if (attackers.Count > 0)
                {
                    AttackingFormation engaged = attackers[UnityEngine.Random.Range(0, attackers.Count)];
                    FormationMemSpawner tempFMS = engaged.TheFormationControl.TheMemSpawner;
                    List<Member> mems = tempFMS.MembersAlive;
                    for (int i = 0; i < mems.Count; i++)
                    {
                        if (mems[i].TheMemAI.TheStatus == LifeStatus.Alive)
                        {
                        }
                    }
                    Debug.Log("GETTING ATTACKERS FROM FORMATION");
                }
            }
            // Zombie is not Alive, so later rounds skip this member, though it stays in
            // MembersAlive.
            unitMemModel.TheMemAI.TheStatus = LifeStatus.Zombie;
            meleeKillNum++;
        }
    }
    #endregion

    #region Ranged Attrition
    #endregion

    /// <summary>
    /// Scratch list cleared and refilled on each round of RangedAttrition.
    /// </summary>
    List<Member> nonZombieAliveMembers = new List<Member>();
    /// <summary>
    /// Kills memsToKill randomly chosen Alive members, one per round. A count of zero or less does
    /// nothing.
    /// </summary>
    private void RangedAttrition(int memsToKill)
    {
        for (int i = memsToKill - 1; i >= 0; i--)
        {
            // Zombies are excluded, so a member already marked by melee attrition is never picked
            // here.
            nonZombieAliveMembers.Clear();
            for (int j = 0; j < TheMemSpawner.MembersAlive.Count; ++j)
            {
                if (TheMemSpawner.MembersAlive[j].TheMemAI.TheStatus == LifeStatus.Alive)
                {
                    nonZombieAliveMembers.Add(TheMemSpawner.MembersAlive[j]);

                }
            }

            Debug.Log("memtoKill: " + memsToKill + " nonZombieCount: " + nonZombieAliveMembers.Count);
            Member unitMemModel = nonZombieAliveMembers[UnityEngine.Random.Range(0, nonZombieAliveMembers.Count)];

            unitMemModel.TheMemAI.TheStatus = LifeStatus.Dead;
            unitMemModel.TheMemAI.IsDead = true;
            // The dead member leaves MembersAlive, so the next round's candidate list is rebuilt
            // without it.
            TheMemSpawner.MembersAlive.Remove(unitMemModel);

            // The member is also taken off its own target's attacker list before its ragdoll is
            // created.
            Member tgtMem = unitMemModel.TheMemAI.TargetUnit;
            if (tgtMem != null)
            {
                tgtMem.RemoveAttacker(unitMemModel);
            }

            if (unitMemModel.TheRagdollSpawner != null)
            {
                unitMemModel.TheMemAI.SetMyRagdoll(unitMemModel.TheRagdollSpawner.CreateRagdoll(TheMemSpawner.TheFpc.TheActorType));
            }
            else
            {
                Debug.Log("ClientFormationControl Death");
            }
        }
    }
    #endregion

    #region Unit attack assignment
    /// <summary>
    /// Gives each attacking member the nearest alive defender by squared distance. Returns early if
    /// the target has no alive members.
    /// </summary>
    void HandleIndividualUnitTargetsGroup(Formation targetFormation)
    {
        //you are the attacker
        FormationMemSpawner defMemSpawner = targetFormation.TheClientMemSpawner;
        List<Member> offMems = TheMemSpawner.MembersAlive;
        List<Member> defMems = defMemSpawner.MembersAlive;
        if (defMems.Count <= 0)
        {
            return;
        }


        for (int i = 0; i < offMems.Count; i++)
        {
            // Because the squared distance starts at 9999, if every defender is farther than about
            // 100 units, index 0 is chosen.
            float distance = 9999;
            int defender = 0;
            for (int j = 0; j < defMems.Count; j++)
            {
                float checker = Vector3.SqrMagnitude(offMems[i].TheMemAI.GetPos() - defMems[j].TheMemAI.GetPos());
                if (checker < distance)
                {
                    distance = checker;
                    defender = j;
                }
            }
            offMems[i].TheMemAI.SetMemberTargetUnit(defMems[defender]);
        }
    }

    /// <summary>
    /// Assigns one member a random alive defender from the target formation.
    /// </summary>
    void HandleIndividualUnitTargetsSingle(Formation targetFormation, Member unit)
    {
        FormationMemSpawner defMemSpawner = targetFormation.TheClientMemSpawner;
        List<Member> defMems = defMemSpawner.MembersAlive;
        unit.TheMemAI.SetMemberTargetUnit(defMems[UnityEngine.Random.Range(0, defMems.Count)]);
    }
    #endregion

    /// <summary>
    /// Both command objects are created on first use and reused for later sends.
    /// </summary>
    FormationMoveToCmd TheMoveToCmd = null;
    DestDegreeYCmd TheDestDegYCmd = null;
    public float targetYRot = 0f;
    /// <summary>
    /// Stores yRot and sends it scaled into a byte, with 255 steps per full turn. For example, 90
    /// degrees gives 63.75, truncated to 63.
    /// </summary>
    void SetDestRotation(float yRot)
    {
        targetYRot = yRot;

        if (TheDestDegYCmd == null)
        {
            TheDestDegYCmd = new DestDegreeYCmd();
        }
        byte relativeY = (byte)(yRot * 255f / 360f);
        TheDestDegYCmd.mDegree.Data = relativeY;
        TheDestDegYCmd.mNetid.Data = TheNetId;
        ClientManager.Singleton.SendToServer(TheDestDegYCmd);
    }

    /// <summary>
    /// Removes this controller from the current target's attacker list. Any NullReferenceException
    /// in the chain, such as when there is no current target, is caught and ignored.
    /// </summary>
    public void RemoveSelfFromTargetAttackerList()
    {
        try
        {
            Formation tgt = TheCombatData.GetCurrentTargetFormation();
            ClientFormationControl tgtCFC = tgt.TheClientController;
            tgtCFC.RemoveAttackerFormation(this);
        }
        catch (NullReferenceException)
        {

        }
    }
}//ClientFormationControl
