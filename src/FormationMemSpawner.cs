/*
 * Spawns and tracks the individual unit GameObjects that make up one client-side formation.
 * FormationMemSpawner registers itself in AllFormations on Awake. A call to OnEntityConfigProperty
 * then runs SpawnUnits, which reads the unit's FormationUnitStat, scales the squad by the current
 * health fraction, builds layout slots and creates one Member per frame before activating them
 * all. Each Member wraps a unit object and its MemberEngagementClient and keeps the two-way
 * attacker and target lists between members in step. AllMembers is indexed by slot and keeps null
 * holes, while MembersAlive holds only live members; RemoveDeadUnit and SpawnUnitAt move units
 * between these states.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handle for one spawned unit, linking its GameObject to the formation spawner, its engagement AI,
/// and optional LOD, ragdoll and effect components.
/// </summary>
public class Member
{
	Transform _transform;
	/// <summary>
	/// Sets mec.TheMember and mec.FormationControl and then calls mec.Init. PostSpawn calls Init a
	/// second time after the object is activated.
	/// </summary>
	public Member(FormationMemSpawner fms, MemberEngagementClient mec)
	{
		_transform = mec.transform;
		TheFormationMems = fms;
		TheMemAI = mec;
		gameObject = mec.gameObject;
		TheRagdollSpawner = gameObject.GetComponent(typeof(RagdollSpawner)) as RagdollSpawner;
		mec.TheMember = this;
		
		TheFormationControl = fms.TheControl;
		mec.FormationControl = TheFormationControl;

		TheLodUnitManager = gameObject.GetComponent(typeof (LOD_UnitManager)) as LOD_UnitManager;
		TheEffectManager = gameObject.GetComponent(typeof(MemberVisualEffectManager)) as MemberVisualEffectManager;
		mec.Init();
	}

	public float DisToSelector { get; set; }
	public FormationMemSpawner TheFormationMems { get; set; }
	public MemberEngagementClient TheMemAI { get; set; }
	public ClientFormationControl TheFormationControl { get; set; }
	public GameObject gameObject { get; set;}
	public LOD_UnitManager TheLodUnitManager { get; set; }
	public MemberVisualEffectManager TheEffectManager { get; set; }
	
	public Vector3 GetPos()
	{
		return _transform.position;
	}
	/// <summary>
	/// These methods keep a rule on both sides: A's IndividualAttackers contains B exactly when B's
	/// IndividualTargets contains A. Each method removes both entries together.
	/// </summary>
	public void RemoveTarget(Member m)
	{
		m.TheMemAI.IndividualAttackers.Remove(this);
		TheMemAI.IndividualTargets.Remove(m);
	}
	public void RemoveAttacker(Member m)
	{
		TheMemAI.IndividualAttackers.Remove(m);
		m.TheMemAI.IndividualTargets.Remove(this);
	}

	internal void AddAttacker(Member member)
	{
		// Ignores an attacker that is already present, so repeated calls do not create duplicate
		// pairs.
		if (TheMemAI.IndividualAttackers.Contains(member))
			return;

		TheMemAI.IndividualAttackers.Add(member);
		member.TheMemAI.IndividualTargets.Add(this);
	}
	
	
	/// <summary>
	/// Starts empty rather than null, so SetVisualVisible does nothing until Config fills the list
	/// during PostSpawn.
	/// </summary>
	List<Component> AllVisualComps = new List<Component>();
	internal void SetVisualVisible(bool p)
	{

		if (AllVisualComps == null)
			Config();

		// With no visual components, the effect toggle and ConfigOnShow are skipped too.
		if (AllVisualComps.Count == 0)
			return;

		int count = AllVisualComps.Count;

		for (int i = 0; i < count; i++)
			GameUtil.SetActive(AllVisualComps[i].gameObject, p);

		if (p)
			TheMemAI.ConfigOnShow();

		VisualEffectManager.Singleton.EnableEffect(gameObject, p);
	}

	#region Visual Comps config
	/// <summary>
	/// Rebuilds the list from scratch each time it is called.
	/// </summary>
	internal void Config()
	{
		AllVisualComps = new List<Component>();
		
		AddToVisualList(typeof(MeshRenderer));
		AddToVisualList(typeof(SkinnedMeshRenderer));
		AddToVisualList(typeof(ParticleRenderer));
	}
	void AddToVisualList(Type t)
	{
		// GetComponentsInChildren without includeInactive skips inactive objects, which is why
		// PostSpawn activates the unit before calling Config.
		Component[] ts = gameObject.GetComponentsInChildren(t);
		if (ts != null)
		{
			for (int i = 0; i < ts.Length; i++)
				AllVisualComps.Add(ts[i]);
		}
	}

	#endregion


	public RagdollSpawner TheRagdollSpawner { get; set; }

    /// <summary>
    /// Order matters: activate, then gather renderers, then initialise the AI.
    /// </summary>
    internal void PostSpawn()
    {
        gameObject.SetActive(true);
        Config();
        TheMemAI.Init();
    }
}

public class FormationMemSpawner : MonoBehaviour {

	/// <summary>
	/// Every formation adds itself here in Awake and removes itself in OnDestroy.
	/// </summary>
	public static List<FormationMemSpawner> AllFormations = new List<FormationMemSpawner>();
	public int MaxFigures; 
	public int CurrentFigures; 

	[SerializeField]
	public bool DisplayRender;
	
	public Transform CachedTransform;

    /// <summary>
    /// Starts at 0, so members spawned before the first LOD check get level 0.
    /// </summary>
    int lastLod;
	
	float _moveSpeed;
	public float UnitSquareSize;
    public float heightValue;
    private int TotalUnitNum;

	public List<Member> AllMembers = new List<Member>();
	public List<Member> MembersAlive = new List<Member>();

    int RowLen = 5;

    public Vector3 LastFormationPos = Vector3.zero;

	private NormalCharacterMotor _motor;
	private FormationOccupiedScript[] _formationPositions;
	private LayoutOffset _layoutOffset;
	public FormationPropertyConfigurator TheFpc { get; set; }
	public ClientFormationControl TheControl { get; set; }
	public GameObject _clientMemberStorage;
    
    
	public GameObject UnitPrefab;
    public bool VisualsConfigured;
    FormationUnitStat TheUnitStat;
    GameObject TheCombineTroop;

    
    private AnimateSpeedProperty _aniSpeedP;

    // Use this for initialization
    void Awake () {
		CachedTransform = this.gameObject.transform;
		DisplayRender = true;
		
		TheFpc = this.gameObject.GetComponent(typeof(FormationPropertyConfigurator)) as FormationPropertyConfigurator;
		TheControl = this.gameObject.GetComponent(typeof(ClientFormationControl)) as ClientFormationControl;
		TheFormationMoveNet = this.gameObject.GetComponent(typeof (FormationMoveNet)) as FormationMoveNet;
		TheFpc.TheFormationMemSpawner = this;
		AllFormations.Add(this);
	}
	
	public bool IsSpawning = true;
	String netidName = string.Empty;
    public Vector3 blendPos = Vector3.zero;
    
    public FormationMoveNet TheFormationMoveNet { get; set; }

    // Update is called once per frame
    void Update()
    {

         // The bit test passes when frameCount mod 32 is 30 or 31 (e.g. frames 30, 31, 62, 63), so
         // LOD is checked on two frames out of every 32.
         if ((Time.frameCount & 30) == 30)
        {
            int lodLevel = GetLODLevel();

            // Members are updated only when the level changes, and lastLod records the level
            // last applied.
            if (lodLevel != lastLod)
            {
                lastLod = lodLevel;
                int num = MembersAlive.Count;

                for (int i = 0; i < num; i++)
                {
                    LOD_UnitManager lum = MembersAlive[i].TheLodUnitManager;
                    if (lum != null)
                        lum.UpdateLOD(lodLevel);
                }
            }
        }
        
        // A combined troop is a single object holding all units, so it is moved with the formation
        // every frame.
        if (TheCombineTroop != null)
            TheCombineTroop.transform.position = this.transform.position;
        
        
        
    }

    /// <summary>
    /// Squared camera distance divided by 100 in integer arithmetic. The cut-offs 1, 4, 9, 16 and
    /// 25 correspond to distances of 10, 20, 30, 40 and 50; e.g. distance 25 gives 625, then 6,
    /// which is level 2. Without a main camera the level is 5.
    /// </summary>
    int GetLODLevel()
    {
        if (Camera.main == null)
            return 5;

        Vector3 disVec = Camera.main.transform.position - CachedTransform.position;
        int val = (int)disVec.sqrMagnitude;

        val /= 100;

        if (val < 1)
            return 0;
        
        if (val < 4)
            return 1;

        if (val < 9)
            return 2;

        if (val < 16)
            return 3;
        if (val < 25)
            return 4;
        return 5;

    }

	#region Unit Data Spawn
    /// <summary>
    /// Capsule direction 1 is the Y axis. For an upright capsule with radius 0.5 and height 2, the
    /// footprint is 1 and the height 2.5; otherwise the two measures swap roles. Without a capsule,
    /// the previous values stay.
    /// </summary>
    public void ComputeBoundingSize(GameObject netfabObj)
    {
        CapsuleCollider CC = netfabObj.GetComponent(typeof(CapsuleCollider)) as CapsuleCollider;
        if (CC != null)
        {
            if (CC.direction == 1)
            {
                UnitSquareSize = CC.radius * 2;
                heightValue = CC.height + CC.radius;
            }
            else
            {
                UnitSquareSize = CC.height + CC.radius;
                heightValue = CC.radius * 2;
            }
        }
    }
    /// <summary>
    /// Spawning runs only once: after the first run either TotalUnitNum is positive or AllMembers
    /// holds padded slots, even when zero units were spawned.
    /// </summary>
    internal void OnEntityConfigProperty(ActorEnum ae)
    {
        if (TotalUnitNum > 0)
            return;

        if (AllMembers.Count > 0)
        {
            return;
        }

        StartCoroutine(SpawnUnits( ae));
    }
    IEnumerator SpawnUnits(ActorEnum ae)
    {
        TheUnitStat = FormationDataMB.Singleton.GetFormationStat(ae);
        TotalUnitNum = TheUnitStat.SquadSize;

        // Pads AllMembers with one null per squad slot so that later code can index it by slot
        // number.
        for(int i= 0; i < TotalUnitNum ; i ++)
            AllMembers.Add(null);


        // RowLen becomes the smallest side whose square reaches the squad size, e.g. 10 units
        // gives 4.
        RowLen = 1;
        while (RowLen * RowLen < TotalUnitNum)
            RowLen++;

        FormationPropertyConfigurator fp = TheFpc;

        HealthProperty hp = fp.ThePropertyManager.GetProperty(typeof(HealthProperty)) as HealthProperty;

        // Scales the squad by the health fraction, rounding up: 35 of 100 health with a squad of
        // 10 gives 3.5, so 4 units. Zero health gives 0 units.
        TotalUnitNum = (int)(Math.Ceiling(((float)hp.mCurrentHealth.Data / (float)hp.mMaxHealth.Data) * TotalUnitNum));
        
		
		GameUtil.Log3Green(name + " Unit Num " + TotalUnitNum + " out of "+ TheUnitStat.SquadSize);
		
		if (TotalUnitNum != 0)
			fp.SpawnPortrait();
		
		
		GameObject prefab = TheUnitStat.LoadUnitPrefab();

		// Aborting here leaves AllMembers padded, so OnEntityConfigProperty will not retry.
		if (prefab ==null)
		{
			Debug.LogError("FIXME: ERROR. Please config " + ae + " properly");
			yield break;
		}
		
        UnitPrefab = prefab;

		_clientMemberStorage = new GameObject("Members of " + this.gameObject.name);
        GameUtil.AssignChildParent(_clientMemberStorage, RootManager.Singleton.TheTroopUnitsRoot);

		ClientFormationControl cfc = this.gameObject.GetComponent(typeof (ClientFormationControl)) as ClientFormationControl;

		                          
		if (TheUnitStat.FormationLayout != null)
		{
			_layoutOffset = TheUnitStat.FormationLayout.GetComponent<LayoutOffset>();
		}

		// A layout is required; without one the coroutine stops before any unit is created.
		if (_layoutOffset != null)
		{
			_formationPositions = _layoutOffset.CreateFormationPositions(this.gameObject.transform);
			AdjustFormationOffset(TheUnitStat.SquadSize);
		}
		else
		{
			Debug.LogError("FIXME: Please provide the Layerout.....");
			Debug.LogError("FIXME: Please provide the Layerout.....");
			Debug.LogError("FIXME: Please provide the Layerout.....");
			yield break;
		}

		if (prefab == null )
		{
			GameUtil.Log1Red("FormationDataMB meta is missing");
		}

		
		// A static formation gets a NavMeshObstacle of radius 3 and height 2, and its own agent is
		// disabled.
		if(TheFpc.IsStaticFormation)
		{
			NavMeshAgent nva = TheFpc.TheNavMeshAgent;
			if (nva != null)
			{
				nva.obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
			}

			NavMeshObstacle nmo = fp.gameObject.AddComponent<NavMeshObstacle>();
			nmo.radius = 3;
			nmo.height = 2;
			if (nva != null)
				nva.enabled = false;
		}

		netidName = TheFpc.TheFormation.NetId.ToString();

        // Sets the layer on the prefab object itself.
        prefab.layer = (int)LayerEnum.Soldier;
        List<GameObject> AvailableList = null;

        // If the prefab carries a CombinedUnitConfig, it is instantiated once and its
        // AvailableList supplies ready-made units instead of the pool.
        if (prefab.GetComponent<CombinedUnitConfig>() != null)
        {
            TheCombineTroop = GameUtil.CreateGameObjectByPrefab(prefab);
            CombinedUnitConfig cc = TheCombineTroop.GetComponent<CombinedUnitConfig>();

            AvailableList = cc.AvailableList;
        }
        int idx = 0;
		// Creates one unit per frame. Unit idx takes layout slot idx and AllMembers slot idx;
		// slots beyond the health-scaled count stay null.
		while (idx < TotalUnitNum)
		{
            RequestToSpawnUnit(idx, prefab, AvailableList);
            yield return null;
            idx++;
		}

        // Activation is deferred until every unit exists; only filled slots are activated.
        for (int i = 0; i < AllMembers.Count; i++)
        {
            if (AllMembers[i] != null)
            {
                var m = AllMembers[i];
                m.PostSpawn();
            }
        }
        VisualsConfigured = true;
		// MaxFigures is the full squad size, while CurrentFigures is the number actually spawned.
		MaxFigures = TheUnitStat.SquadSize;
		CurrentFigures = MembersAlive.Count;
		
		if (!ClientManager.Singleton.GetFormationsInControl().Contains(fp.TheFormation))
			SetProjectorSelection(false);

		OnScaleUpdate(TheFpc.TheActorType, TheUnitStat.InGameUnitScale);
        IsSpawning = false;
		// Visuals are shown for the local team or when the formation's visibility data allows it.
		cfc.ToggleFormationVisuals(ClientManager.Singleton.SameTeamWithMe(this.gameObject) || TheFpc.GetVisibilityData());
		if (ClientManager.Singleton.FormationInControl == TheFpc.TheFormation)
			HighlighterScript.HightlightFormation(this.gameObject, UnitSelectionColor.SELECTED);
		yield break;
		}


    /// <summary>
    /// Respawns a single slot after the initial spawn, activates it at once and applies the stat's
    /// in-game scale.
    /// </summary>
    internal void SpawnUnitAt(int x)
    {
        List<GameObject> AvailableList = null;

        if (TheCombineTroop != null)
        {
            AvailableList = TheCombineTroop.GetComponent<CombinedUnitConfig>().AvailableList;
        }
        Member mem = RequestToSpawnUnit(x, UnitPrefab, AvailableList);
        mem.PostSpawn();

        //adjustment
        float scale = TheUnitStat.InGameUnitScale;
        mem.gameObject.transform.localScale = new Vector3(scale, scale, scale);

    }

    /// <summary>
    /// Takes a unit from the pool, or from the front of the combined list, places it on layout slot
    /// idx, wraps it in a Member and records it in MembersAlive and AllMembers[idx].
    /// </summary>
    private Member RequestToSpawnUnit(int idx, GameObject prefab, List<GameObject> combinedUnits = null)
    {
        GameObject go = null;

        if (combinedUnits == null)
            go = GameObjectPool.Singleton.RequestForGameObject(prefab);
        else
        {
            go = combinedUnits[0];
            // Removing the entry from the shared list means each combined unit is handed out only
            // once.
            combinedUnits.RemoveAt(0);
         }

        // Units stay inactive until PostSpawn.
        if (go.activeSelf == true)
            go.SetActive(false);

        // The first unit's collider sets UnitSquareSize and heightValue for the whole formation.
        if (idx == 0)
        {
            ComputeBoundingSize(go);
        }
        go.name = name + " " + idx + " of " + netidName;

        // Combined units are not reparented and stay under the combined troop object.
        if (combinedUnits == null)
            GameUtil.AssignChildParent(go, _clientMemberStorage);

        MemberEngagementClient mec = go.GetComponent(typeof(MemberEngagementClient)) as MemberEngagementClient;

        if (mec == null)
        {
            mec = go.AddComponent(typeof(MemberEngagementClient)) as MemberEngagementClient;
        }
        
        // A lone unit in a static formation is placed at the formation origin and flagged as a
        // building.
        if (TotalUnitNum == 1 && TheFpc.IsStaticFormation)
        {
            _formationPositions[idx].transform.position = this.transform.position;
            mec.IsBuildingUnit = true;
        }
        mec.SetFormationPos(_formationPositions[idx].transform);
        mec.SetParentFormation(this.gameObject.transform);
        go.transform.position = _formationPositions[idx].GetPos();

        // Obstacle avoidance is turned off for each member's own agent.
        NavMeshAgent nva = go.GetComponent(typeof(NavMeshAgent)) as NavMeshAgent;
        if (nva != null)
        {
            nva.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
        }

        Member member = new Member(this, mec);
        if (member.TheLodUnitManager != null)
            member.TheLodUnitManager.UpdateLOD(lastLod);
        MembersAlive.Add(member);
        AllMembers[idx] = member;
        return member;
    }

	public FormationOccupiedScript[] GetFormationPositions()
	{
		return _formationPositions;
	}

	/// <summary>
	/// Slot i is placed at SizeDetails[squadSize-1].FormationPositionOffset plus the local position
	/// of layout child i; e.g. a squad of 10 uses SizeDetails[9]. A squad larger than the slot
	/// count only logs errors.
	/// </summary>
	public void AdjustFormationOffset(int squadSize)
	{
		if (_layoutOffset == null)
			return;

		if (squadSize > _formationPositions.Length)
		{
			Debug.LogError("squad size " + squadSize + " length " + _formationPositions.Length);
			Debug.LogError("AdjustFormationOffset setting size > formation size " + TheFpc.gameObject.name);
			return;
		}

		for (int i = 0; i < squadSize; i++)
		{
			_formationPositions[i].transform.localPosition =
				_layoutOffset.SizeDetails[squadSize-1].FormationPositionOffset +
				_layoutOffset.transform.GetChild(i).localPosition;
		}
	}

	/// <summary>
	/// Packs live members into the first N slots using the layout for N units, then points each
	/// member at its new slot; e.g. 7 alive uses SizeDetails[6] and slots 0 to 6. MembersAlive
	/// order decides who gets which slot.
	/// </summary>
	public void UpdateFormationOffset()
	{
		if (_layoutOffset == null)
			return;

		if (MembersAlive.Count <= _formationPositions.Length)
		{
			for (int i = 0; i < MembersAlive.Count; i++)
			{
				_formationPositions[i].transform.localPosition =
					_layoutOffset.SizeDetails[MembersAlive.Count - 1].FormationPositionOffset +
					_layoutOffset.transform.GetChild(i).localPosition;
				MembersAlive[i].TheMemAI.SetFormationPos(_formationPositions[i].transform);
			}
		}
		else
		{
			Debug.LogError("UpdateFormationOffset OVERGROW? WTF?");
		}
	}

	
	public Vector3 InitMemberPosition2D(int idx, SingleFormation sf)
	{
		Vector3 voffset = Vector3.zero;
		voffset += sf.VectorPos[idx];
		
		return voffset;
	}

	#endregion
	#region the pos
	public Vector3 GetTargetLookingPos()
	{
		return GetBlendedPos();
	}

	public Vector3 GetTargetLabelPos()
	{
		Vector3 blend = GetBlendedPos();
		return blend + new Vector3(0, TheUnitStat.HealthBarHeightOffset, 0);
	}

	/// <summary>
	/// Estimates the formation anchor as the first live member's position minus the current size
	/// offset rotated by the formation. It falls back to the transform position when there are no
	/// members, no layout, or too few SizeDetails entries.
	/// </summary>
	private Vector3 GetBlendedPos()
	{
		if (MembersAlive != null && MembersAlive.Count > 0 && _layoutOffset != null)
		{
			if (_layoutOffset.SizeDetails.Length <= MembersAlive.Count-1)
			{
				Debug.LogError("Fixme please " + _layoutOffset.SizeDetails.Length);
				Debug.LogError("Fixme please " + MembersAlive.Count);
				foreach (Member m in MembersAlive)
				{
					Debug.LogError("Member Unit " + m.gameObject.name);
				}
				return CachedTransform.position;
			}


			return MembersAlive[0].gameObject.transform.position -
			       (TheFpc.transform.rotation * _layoutOffset.SizeDetails[MembersAlive.Count - 1].FormationPositionOffset);
		}
		return CachedTransform.position ;
	}

	#endregion

	#region MovementSpeed Adjustment
	public void UpdateMovementSpeed(float speed)
	{
		_moveSpeed = speed;
		if (_motor != null)
		{
			_motor.maxForwardSpeed = speed;
			_motor.maxBackwardsSpeed = speed;
			_motor.maxSidewaysSpeed = speed;
			// The velocity change limit is half the speed, e.g. 4 gives 2.
			_motor.maxVelocityChange = speed * 0.5f;
		}
		for (int i = 0; i < MembersAlive.Count; i++)
		{
			MembersAlive[i].TheMemAI.UpdateMemberMaxSpeed();
			if (MembersAlive[i].TheEffectManager != null)
				MembersAlive[i].TheEffectManager.CurrentMoveSpeed = _moveSpeed;
		}
	}

	internal void UpdateMovementAnimationSpeed(AnimateSpeedProperty asp)
	{
		_aniSpeedP = asp;
	}

	public float GetMoveSpeed()
	{
		return _moveSpeed;
	}
	
	/// <summary>
	/// Returns false until the animate-speed property has been supplied; after that, any non-zero
	/// speed counts as moving.
	/// </summary>
	internal bool IsFormationMoving()
	{
		if (_aniSpeedP == null)
			return false;
		
		return (_aniSpeedP.mSpeed.Data != 0);
	}

	public float GetServerMoveSpeed()
	{
		if (_aniSpeedP == null)
			return 0;

		return _aniSpeedP.mSpeed.Data;
	}
	#endregion
	

	
	/// <summary>
	/// Destroying the storage object also destroys the member objects parented under it.
	/// </summary>
	void OnDestroy()
	{
		if (_clientMemberStorage != null)
		{
			GameObject.Destroy(_clientMemberStorage);
			_clientMemberStorage = null;
        }

        if (TheCombineTroop != null)
        {
            GameObject.Destroy(TheCombineTroop);
            TheCombineTroop = null;
        }

        AllFormations.Remove(this);
        AllMembers.Clear();
	}

    /// <summary>
    /// Ignores a null member. Otherwise it recycles the unit and leaves its AllMembers slot null,
    /// so indexes stay stable and SpawnUnitAt can refill that slot.
    /// </summary>
    internal void RemoveDeadUnit(Member TheMember)
    {

        if (TheMember == null)
            return;

        if (TheMember.TheMemAI._pathFindProxy != null)
            TheMember.TheMemAI._pathFindProxy.SetActive(false);
        
        TheMember.TheMemAI.TryRecycle(UnitPrefab, TheCombineTroop);
        MembersAlive.Remove(TheMember);
        int idx = AllMembers.IndexOf(TheMember);
        AllMembers[idx] = null;
        // When the last unit dies, the storage object is moved under the dead-troop root and
        // deactivated. The activeSelf check makes this happen only once.
        if (MembersAlive.Count == 0)
        {
            if (_clientMemberStorage.activeSelf == false)
                return;

			GameUtil.AssignChildParent(_clientMemberStorage, RootManager.Singleton.TheTroopDead);
			_clientMemberStorage.SetActive(false);
        }
    }

    public void SetProjectorSelection(bool selected)
    {
        if (_clientMemberStorage == null)
            return;
        // Includes inactive projectors so that they can be switched back on. Projectors on layer
        // 26 are left as they are.
        Projector[] projs = _clientMemberStorage.GetComponentsInChildren<Projector>(true);

        for (int i = 0; i < projs.Length; i++)
        {
            if (projs[i].gameObject.layer != 26 )
                projs[i].gameObject.SetActive(selected);
        }
    }


    /// <summary>
    /// Applies only when the actor type matches. It sets the scale on every filled slot and passes
    /// it to each effect manager.
    /// </summary>
    internal void OnScaleUpdate(ActorEnum ae, float s)
    {
        if (TheFpc.TheActorType != ae)
            return;

        for (int i = 0; i < AllMembers.Count; i++)
        {
            Member m = AllMembers[i];
            if (m != null)
            {
                m.gameObject.transform.localScale = new Vector3(s, s, s);
                if (m.TheEffectManager != null)
                    m.TheEffectManager.CurrentScaling = s;
            }
        }
    }
}
