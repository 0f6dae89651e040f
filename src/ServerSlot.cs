/*
 * Server-side record for one connected player: it creates the player's paired reliable and
 * unreliable connection objects, an army bound to a team base, and later the formations that
 * player summons. The constructor takes one of three paths from configuration: lobby mode spawns
 * at once and fetches settings, database mode waits in WaitingForDB until OnDataBaseLogin checks
 * the password, and otherwise it spawns directly. Two static counters shared by all slots pick the
 * team base index and the network group. After a disconnect the slot keeps its army reference, and
 * OnReconnect rebuilds the connection objects and binds them to that army.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ServerSlot
{
	public uLink.NetworkPlayer player;
	private SlotState _state;
	
	/// <summary>
	/// Plain wrapper over _state; ServerSlotManager reads it right after construction and sets
	/// DisConnected when the player drops.
	/// </summary>
	public SlotState TheState
	{
		get{ return _state; }
		set{ _state = value; }
	}
	public string PlayerName;
	//------------------  For RPC ---------------------------
	private int _spawnBaseIdx;
	/// <summary>
	/// Assigned in SpawnPlayer from the shared counter; both connection objects are instantiated in
	/// this uLink network group.
	/// </summary>
	private int _networkGroup;
	/// <summary>
	/// The reliable connection object; its ConnectionSlot is paired with the unreliable one, and
	/// the army is bound to it.
	/// </summary>
	public GameObject ConnectObject;
	public GameObject ConnectObjectUnReliable;
	/// <summary>
	/// Null until TryGetPlayerSetting creates it, and that null check makes the settings fetch run
	/// at most once per slot.
	/// </summary>
	public PlayerDBSummary ThePlayerDB;
	
	//-----------------  Hash Table -----------------  
	private List<GameObject> _slotNetEntities = new List<GameObject>();
	
	
	public ServerSlot (uLink.NetworkPlayer player, string playerName, string pwd, int token)
	{
		// Alternates the base index between two bases: the counter starts at 1, so the first slot
		// gets 1, the second 0, the third 1 again, since it is incremented and wrapped modulo 2
		// after each use.
		_spawnBaseIdx = ServerSlotIdx;
		ServerSlotIdx ++;
		ServerSlotIdx %= 2;
		PlayerName = playerName;
		this.player = player; //Server side indentify one unique network player. 
		_password = pwd;
		GameUtil.Log1Red("playerName =  " + playerName);

		// In lobby mode ServerSlotManager has already checked the lobby token before building this
		// slot, so no password check happens here.
		if(Configuration.Singleton.UseLobby == true)
		{
			Debug.Log("SpawnPlayer(player, playerName); " + playerName);
			SpawnPlayer(player, playerName);
			TryGetPlayerSetting();
			return;
		}
		else if (Configuration.Singleton.ServerConnectToDB)
		{
			// The slot has no connection objects until the database reply reaches OnDataBaseLogin
			// through ServerSlotManager.DBLoginCallBack, which looks the slot up in PlayerSlotMap;
			// the manager adds it to that map after this constructor returns.
			TheState = SlotState.WaitingForDB;
			Debug.Log("Configuration.Singleton.ServerConnectToDB");
			RiakDataBaseComponent rc = GallantServerLogic.TheDataBase;
			Debug.Log("GallantServerLogic Login start");
			rc.LoginUser(player,playerName,pwd);
			Debug.Log("GallantServerLogic Login end");
		}
		else
		{	
			Debug.Log("Direct SpawnPlayer(player, playerName);");
			SpawnPlayer(player, playerName);
		}
	}

	
	/// <summary>
	/// Marks the slot connected, takes a network group, builds the connection pair, then runs army
	/// creation as a coroutine on the server logic object, because the army has to wait until a
	/// team base is registered.
	/// </summary>
	private void SpawnPlayer(uLink.NetworkPlayer player, string playerName)
	{
		Debug.Log("SpawnPlayer " + playerName);
		TheState = SlotState.Connected;
		// Post-increment: the first slot to spawn gets group 1, the next 2, and so on across all
		// slots.
		_networkGroup = globalNetGroup++;

		CreateConnectionPair();

		//-------------- Get Slot Starting Tile --------------
		GallantServerLogic.Singleton.StartCoroutine(CreateArmy(player));
	}
	
	
	/// <summary>
	/// Creates the reliable and unreliable connection objects in that order, then links the
	/// reliable one's ConnectionSlot to the unreliable one.
	/// </summary>
	private void CreateConnectionPair()
	{
		SpawnInfo TempFormationInfo = SpawnDataManager.Singleton.ConnectionEntity; //Reliable Message
		ConnectObject = CreateConnectObj(TempFormationInfo, NetChannel.Reliable);
		
		ConnectionPropertyConfigurator confi;
		confi = ConnectObject.GetComponent(typeof(ConnectionPropertyConfigurator)) as ConnectionPropertyConfigurator;
		confi.SetChannel(NetChannel.Reliable);
		
		//-------------  Unreliable  -----------------
		SpawnInfo unReliable = SpawnDataManager.Singleton.UnreliableConnectionEntity;
		ConnectObjectUnReliable = CreateConnectObj(unReliable, NetChannel.Unreliable);
		
		
		ConnectionSlot con = ConnectObject.GetComponent(typeof(ConnectionSlot)) as ConnectionSlot;
		ConnectionSlot connectionSlotUnreliable = ConnectObjectUnReliable.GetComponent(typeof(ConnectionSlot)) as ConnectionSlot;
		con.PairWithUnReliable(connectionSlotUnreliable);
	}
	
	/// <summary>
	/// Instantiates the proxy, owner and creator prefabs for this slot's player at the origin in
	/// the slot's network group, then sets the given channel on the configurator and stores a
	/// back-reference to this slot there.
	/// </summary>
	private GameObject CreateConnectObj (SpawnInfo fi, NetChannel channel)
	{
		GameObject gob = uLink.Network.Instantiate(player, fi.ProxyPrefab, fi.OwnerPrefab, fi.CreatorPrefab, Vector3.zero, Quaternion.identity, (uLink.NetworkGroup)this._networkGroup) as GameObject;

		ConnectionPropertyConfigurator cpc;
		cpc = gob.GetComponent(typeof(ConnectionPropertyConfigurator)) as ConnectionPropertyConfigurator;
		cpc.SetChannel(channel);
		cpc.TheServerSlot = this;
		return gob;
	}

	/// <summary>
	/// Shared by every slot: ServerSlotIdx yields base indices 1, 0, 1, ...; globalNetGroup yields
	/// network groups 1, 2, 3, ...
	/// </summary>
	private static int ServerSlotIdx = 1;
	private static int globalNetGroup = 1;  //This is bad. as you are using static for a network game object variable.  hard to maintain
	
	//---------------  Group: ArmyComponent ------------------
	public GameObject ArmyObject{set;get;}
	public ArmyPropertyConfigurator ArmyPConfig{set;get;}
	
	/// <summary>
	/// Spawns the army net object and links its configurator to this slot first, then yields frame
	/// by frame until at least one team base is registered, and only then binds the army to the
	/// reliable connection object and the base at _spawnBaseIdx.
	/// </summary>
	private IEnumerator CreateArmy(uLink.NetworkPlayer player)
	{
		NetObjectInfo noi = NetEntitySystem.Singleton.SpawnNetObjectServer(NetObjectEnum.Army, Vector3.zero, ReservedNetID.INVALID);
		ArmyObject = noi.TheObject;

		ArmyPropertyConfigurator apc;
		apc = ArmyObject.GetComponent(typeof(ArmyPropertyConfigurator)) as ArmyPropertyConfigurator;
		ArmyPConfig = apc;
		ArmyPConfig.TheServerSlot = this;
		
		// Polls once per frame, logging each time; bases arrive through
		// ServerSlotManager.AddSpawnBase when SpawnerManager creates them.
		while(ServerSlotManager.Singleton.TeamBaseObjects.Count == 0){
			Debug.LogError("BaseNumber = 0");
			yield return null;
		}

		apc.ServerSetConnectOwner(ConnectObject, ServerSlotManager.Singleton.TeamBaseObjects[_spawnBaseIdx]);
		apc.SetCommanderName(PlayerName);
		// Every player army starts with 5 mana.
		apc.SetInitialMana(5);
		apc.SetCommanderName(PlayerName);
		// Cards are configured on the server before the system configurator is told that a player
		// connected for the first time.
		apc.TheCardHandAgent.ServerConfigCard();
		SystemPropertyConfigurator.Singleton.OnPlayerFirstConnect();
	}
	
	
	/// <summary>
	/// Picks a spawn point: the command's position if it is non-zero, else this slot's team base
	/// position, and in both cases snaps it to the nearest navmesh point within 50 units when one
	/// is found. A zero vector means no position was given, so a request at exactly the origin
	/// falls back to the base.
	/// </summary>
	public void CreateFormationByCmd(SpawnFormationCmd p)
	{
		Vector3 respawn = ServerSlotManager.Singleton.TeamBaseObjects[_spawnBaseIdx].transform.position;
		NavMeshHit hit=new NavMeshHit();
		if(p.mPosition.Data != Vector3.zero)
		{
			respawn = p.mPosition.Data;
			// When nothing is found, the raw command position is kept.
			bool haveHit = NavMesh.SamplePosition(p.mPosition.Data, out hit, 50, GameUtil.GetNavigationLayerMask(NavigationLayerEnum.Greatest));
			if(haveHit){
				respawn = hit.position;
			}else{
				Debug.LogError("why never hit nav mesh??");
			}
		}
		else if(NavMesh.SamplePosition(respawn, out hit, 50,  GameUtil.GetNavigationLayerMask(NavigationLayerEnum.Greatest)))
			respawn = hit.position;
		
		GameObject newFormation = CreateNetFormation(this._networkGroup, respawn);
		FormationPropertyConfigurator formationConfig;
		formationConfig = FormationConfiguratorManager.Singleton.GetConfigurator(newFormation);
		// The command's raw value is cast straight to ActorEnum.
		formationConfig.TheActorType = (ActorEnum) p.mFormationType.Data;
		formationConfig.SetFormationOwner(ArmyObject);
		formationConfig.LoadInitialStat(respawn);
		formationConfig.TheSkillAgent.ServerConfigSkill();
		// Any pending movement of the new formation is cancelled; static formations then go
		// through DisableNavAgent, which changes only building actors.
		formationConfig.TheFormation.TheServerPathfinder.CancelCurrentMovement();
		if(formationConfig.IsStaticFormation){
			this.DisableNavAgent(formationConfig.gameObject, formationConfig.TheActorType);
		}

		// Global effects are applied last, after LoadInitialStat and skill setup.
		GlobalEffects.Singleton.ApplyEffectsToFormation(formationConfig.TheFormation);
		Debug.Log("CreateFormation position " + respawn);
	}
	

	/// <summary>
	/// Spawns a formation net object without a reserved id, sets its position again after spawning,
	/// and records it in _slotNetEntities.
	/// </summary>
	private GameObject CreateNetFormation(int networkGroup, Vector3 formationPos)
	{
		NetObjectInfo noi = NetEntitySystem.Singleton.SpawnNetObjectServer(NetObjectEnum.Formation, 
		              formationPos, ReservedNetID.INVALID);
		GameObject ret = noi.TheObject;
		ret.transform.position = formationPos;
		_slotNetEntities.Add(ret);
		return ret;
	}

	
	/// <summary>
	/// Callback handed to ExtractAccountSetting: it fills ThePlayerDB from the profile and card
	/// requests, then passes that summary to the army's card hand agent.
	/// </summary>
	private void GetPlayerSetting(uGameDB.Request profileRequest, uGameDB.Request cardRequest)
	{

		ThePlayerDB.GetPlayerDBCallBack( profileRequest, cardRequest);
		if(ArmyPConfig == null)
		{
			Debug.Log("ArmyPConfig is NULL");
		}
		else if (ArmyPConfig.TheCardHandAgent == null)
		{
			Debug.Log("ArmyPConfig.TheCardHandAgent is NULL");
		}
		ArmyPConfig.TheCardHandAgent.GetPlayerSettingFromDB(ThePlayerDB);
	}

	/// <summary>
	/// Runs the fetch only once per slot; once ThePlayerDB exists, later calls, such as the one
	/// after a database login, do nothing.
	/// </summary>
	void TryGetPlayerSetting()
	{
		if (ThePlayerDB == null)
		{
			ThePlayerDB = new PlayerDBSummary(PlayerName, null);
			ThePlayerDB.ExtractAccountSetting(GetPlayerSetting);	
		}
	}

	#region Database
	//Handle the callback from database
	internal string _password = string.Empty;
	/// <summary>
	/// Database reply for this slot: an entry whose stored password equals the one given at connect
	/// spawns the player and fetches settings; a missing entry or a mismatch removes the slot from
	/// PlayerSlotMap and closes the player's connection.
	/// </summary>
	internal void OnDataBaseLogin(string playerName, UserPlayerEntry upe)
	{
		bool LoginOkay = false;
		if (upe != null)
		{
			if (upe.Pwd.Data == this._password) // passord matches
			{
				Debug.LogError("UserPlayerEntry != null");
				LoginOkay = true;
				SpawnPlayer(player, playerName);
			}
			else
			{
				Debug.LogError ("Password doesnot match. Login failed");
			}
		}
		else
		{
			Debug.LogError("UserPlayerEntry = null");
		}

		if (!LoginOkay)
		{
			// Removing the slot by player key means a later connect with the same name finds no
			// slot and builds a new one.
			ServerSlotManager.Singleton.PlayerSlotMap.Remove(player);
			uLink.Network.CloseConnection(player, true, 3);
			Debug.Log ("Password does not match! Need remind Client side");
		}
		else
		{
			TryGetPlayerSetting();
		}
	}
	#endregion
	
	/// <summary>
	/// Returns early when no connection object exists, for example while the slot still waits for
	/// the database. Otherwise it notifies the reliable ConnectionSlot and removes both connection
	/// objects from the net entity system.
	/// </summary>
	internal void OnPlayerDisconnected()
	{
		Debug.Log("ServerSlot: OnPlayerDisconnected");
		if (this.ConnectObject == null)
			return; //No object been create.
		ConnectionSlot con =this.ConnectObject.GetComponent(typeof(ConnectionSlot)) as ConnectionSlot;
		if (con != null)
		{
			con.OnDisconnected();
			NetEntitySystem.Singleton.RemoveNetConnectionEntity(this.ConnectObject);
			NetEntitySystem.Singleton.RemoveNetConnectionEntity(this.ConnectObjectUnReliable);
		}
		
	}
	
	/// <summary>
	/// Changes only building actors: their NavMeshAgent is disabled, and a NavMeshObstacle of
	/// radius 1 and height 2 is added and handed to the formation's ServerPathFinder.
	/// </summary>
	void DisableNavAgent(GameObject newFormationObj, ActorEnum actorType){
		if(CardBase.IsBuildingActor(actorType) == false){
			return;
		}
		
		NavMeshAgent navAgent = newFormationObj.GetComponent(typeof(NavMeshAgent)) as NavMeshAgent;
		if(navAgent != null){
			navAgent.enabled = false;
		}
		NavMeshObstacle navObstacle = newFormationObj.AddComponent<NavMeshObstacle>();
		navObstacle.radius = 1.0f;
		navObstacle.height = 2.0f;
		
		ServerPathFinder pathFinder = newFormationObj.GetComponent<ServerPathFinder>();
		pathFinder.TheNavObstacle = navObstacle;
	}

	#region Reconnect
	/// <summary>
	/// Called after ServerSlotManager has rekeyed the slot to the new player; builds fresh
	/// connection objects for that player and rebinds the existing army and its base to them.
	/// </summary>
	internal void OnReconnect()
	{
		TheState = SlotState.Connected;
		this.CreateConnectionPair();
		if (this.ArmyObject == null) Debug.LogError("OnReconnect     ArmyObject == null");
		ArmyPropertyConfigurator apc;
		apc = this.ArmyObject.GetComponent(typeof(ArmyPropertyConfigurator)) as ArmyPropertyConfigurator;
		apc.ServerSetConnectOwner(this.ConnectObject, ServerSlotManager.Singleton.TeamBaseObjects[this._spawnBaseIdx]);
		// Every card is sent again (the hand, and the champion on its cooldown), so the hand comes back to the new
		// connection with the slot.
		foreach (CardInstanceProperty cip in apc.TheCardHandAgent.AllMyCards)
			cip.SetDataBlockDirty2();
	}
	#endregion

	/// <summary>
	/// Summons a unit from a card effect at this slot's team base position; the task's pos and
	/// targetId are only logged. When the task is a UseCardTask, task and formation reference each
	/// other and the mana lock is reset to 20 seconds, nothing returned and zero time elapsed, then
	/// stats are recomputed from buffs. Unlike the other two creators, it does no navmesh snap,
	/// movement cancel or static-formation handling.
	/// </summary>
	internal void CreateFormationByCard(ApplyEffectTask aet, EFFECT_SUMMON_UNIT eFFECT_SUMMON_UNIT)
	{
		Debug.Log("CreateFormationByCard received " + eFFECT_SUMMON_UNIT.ActorType + " " + aet.pos);
		Debug.Log("CreateFormationByCard tileid " + aet.targetId);
     	Vector3 respawn = ServerSlotManager.Singleton.TeamBaseObjects[_spawnBaseIdx].transform.position;
		Debug.Log("**CreateFormationByCard received " + eFFECT_SUMMON_UNIT.ActorType + " " + respawn);
		GameObject newFormation = CreateNetFormation(this._networkGroup, respawn);
		FormationPropertyConfigurator formationConfig;
		formationConfig = FormationConfiguratorManager.Singleton.GetConfigurator(newFormation);
		formationConfig.TheActorType = eFFECT_SUMMON_UNIT.ActorType;
		formationConfig.SetFormationOwner(ArmyObject);

		formationConfig.LoadInitialStat(respawn);
		formationConfig.TheSkillAgent.ServerConfigSkill();
		UseCardTask uct = aet as UseCardTask;
		if(uct != null)
		{
			formationConfig.SummonCardTask = uct;
			uct.NetGameObject = formationConfig.gameObject;
			uct.ManaLockDuration = 20.0f;
			uct.ManaReturned = 0;
			uct.ElapsedTime = 0.0f;
			formationConfig.UpdateAllStatsFromBuff();
		}

		GlobalEffects.Singleton.ApplyEffectsToFormation(formationConfig.TheFormation);
	}

	/// <summary>
	/// Creates a formation at the given point, used without navmesh sampling, facing the same way
	/// as this slot's team base, with the given lifespan, and returns its Formation component.
	/// </summary>
	internal Formation CreateFormation(Vector3 position, ActorEnum actorType, float lifespan)
	{
		Debug.Log("CreateFormation position " + position);
		GameObject newFormation = CreateNetFormation(this._networkGroup, position);
		newFormation.transform.rotation = ServerSlotManager.Singleton.TeamBaseObjects[_spawnBaseIdx].transform.rotation;
		FormationPropertyConfigurator formationConfig;
		formationConfig = FormationConfiguratorManager.Singleton.GetConfigurator(newFormation);
		formationConfig.TheActorType = actorType;
		formationConfig.SetFormationOwner(ArmyObject);
		
		formationConfig.LoadInitialStat(position);
		formationConfig.TheSkillAgent.ServerConfigSkill();
		formationConfig.SetLifeSpan(lifespan);
		formationConfig.TheFormation.TheServerPathfinder.CancelCurrentMovement();
		if(formationConfig.IsStaticFormation)
		{
			this.DisableNavAgent(newFormation, actorType);
		}


		GlobalEffects.Singleton.ApplyEffectsToFormation(formationConfig.TheFormation);

		return formationConfig.TheFormation;
	}
}
