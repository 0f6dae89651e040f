/*
 * Builds and owns the networked properties of one army (owner, mana, mulligan, score, trophies and
 * one card property per deck slot) and wires their change handlers. Awake must run
 * RegisterProperties before RegisterPropertyEvent, since the handlers are keyed on the types of
 * the property instances created there and one handler belongs to the card hand agent made there.
 * The server side writes owner, mana and score data; the client side reacts to received updates by
 * naming the object, joining the team and connection, and granting trophies. Each frame, mana
 * locked by card tasks whose NetGameObject is null is gradually refunded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ArmyPropertyConfigurator: MonoBehaviour, IPropertyConfigurator
{
	public PropertyManager ThePropertyManager {get; set;}
	public ArmyScoreProperty armyScoreP;
	public ArmyOwnerProperty _armyOwnerP;
	private CardMulliganProperty _mulliganP;
	private TrophyResultProperty _trophyP;
	private ManaProperty _manaP;
	public Army TheArmy {get; set;}
	public CardHandAgent TheCardHandAgent {get; set;}
	
	public GameObject TeamGameObject;
	public float ManaRecoveryRate {get; set;}
	
	/// <summary>
	/// Card tasks whose locked mana is still being refunded; finished tasks are collected in
	/// CardTaskEnds and removed only after the loop over CardTasks.
	/// </summary>
	List<UseCardTask> CardTasks = new List<UseCardTask>();
	List<UseCardTask> CardTaskEnds = new List<UseCardTask>();
	/// <summary>
	/// Seconds between refund steps in HandleLockedMana.
	/// </summary>
	private const float ClientUpdateInterval = 0.2f;

	private void Awake()
	{
		RegisterProperties();
		RegisterPropertyEvent();
		// Fraction of max mana refunded per 0.2 s step, so 0.002 gives 1% of max mana per second.
		ManaRecoveryRate = 0.002f;
	}
	
	private void Start()
	{
		GameUtil.AssignChildParent(this.gameObject, GameUtil.FindObject("ConnectionEntities"));
	}
	
	public void RegisterPropertyEvent()
	{
		// Handlers are keyed by property type, so each fixed property instance must already exist.
		ThePropertyManager.AddPropertyHandler(_armyOwnerP.GetType() , OnConnectionOwnerUpdate);
		ThePropertyManager.AddPropertyHandler(_manaP.GetType() , OnManaPropertyUpdate);
		ThePropertyManager.AddPropertyHandler(_mulliganP.GetType(), TheCardHandAgent.OnCardMulliganProperty);
		ThePropertyManager.AddPropertyHandler(armyScoreP.GetType(), OnArmyScoreProperty);
		ThePropertyManager.AddPropertyHandler(typeof(CardInstanceProperty) , OnCardInstanceProperty);
		ThePropertyManager.AddPropertyHandler(typeof(TrophyResultProperty) , OnTrophyResultProperty);
	}
	
	public void RegisterProperties()
	{
		ThePropertyManager = this.GetComponent(typeof(PropertyManager)) as PropertyManager;
		// Properties are created only when the manager is still empty, which keeps the fixed
		// properties and the deck card properties from being added twice.
		if(ThePropertyManager.Properties.Count > 0)
			return;
		
		_armyOwnerP = new ArmyOwnerProperty();
		ThePropertyManager.AddServerProperty(_armyOwnerP);

		_manaP = new ManaProperty();
		ThePropertyManager.AddServerProperty(_manaP);
			
		_mulliganP = new CardMulliganProperty();
		ThePropertyManager.AddServerProperty(_mulliganP);
		
		armyScoreP = new ArmyScoreProperty();
		ThePropertyManager.AddServerProperty(armyScoreP);
		
		_trophyP = new TrophyResultProperty();
		ThePropertyManager.AddServerProperty(_trophyP);

		// TheTrophyData is only assigned here on the server, and the trophy counters in
		// FormationKilled and RecordCapturePoint write through it.
		if(GameUtil.IsServer())
		{
			armyScoreP.TheTrophyData = new TrophyGameData();
		}
		TheArmy = new Army(gameObject, this);
		TheCardHandAgent = new CardHandAgent(gameObject, this);
		
		// One card property per deck slot, registered after the five fixed properties and handed
		// to the card hand agent in slot order.
		for(int i = 0; i < GameUtil.TotalDeckSize ; i ++)
		{
			CardInstanceProperty cardProp = new CardInstanceProperty();
			ThePropertyManager.AddServerProperty(cardProp);
			TheCardHandAgent.AddCardInitially(cardProp);
		}
	}
	
	void Update()
	{
		HandleLockedMana();
		if(_manaAgent != null){
			_manaAgent.OnGUI();
		}
	}
	
	public ManaProperty ManaP		{ get { return _manaP; } }
	public float CurrentMana	{ get { return _manaP.mCurrentMana.Data; } }
	
	//initial mana set
	public void SetInitialMana(short maxMana)
	{
		// Caps at 300 and stores the value scaled by 100, so 300 becomes 30000, which still fits
		// in a short; 50 becomes 5000 for both max and current mana.
		short mana = maxMana > 300 ? (short)(300) : maxMana;
		_manaP.mMaxMana.Data = (short)(mana * 100);
		_manaP.mCurrentMana.Data = (short)(mana * 100);
	}
	
	/// <summary>
	/// Server side: oo is the owning connection object and null for an AI army; bo is the team base
	/// object whose net id is published.
	/// </summary>
	public void ServerSetConnectOwner(GameObject oo, GameObject bo)
	{
		_armyOwnerP.mBaseId.Data = NetUtil.GetNetId(bo);
		
		// A TeamGameObject that is already set means the owner is being set again on reconnect, so
		// the army is not registered with the team a second time.
		if(TeamGameObject != null)
		{
			Debug.Log("Reconnect: SetConnectOwner");
		}else
		{
			TeamGameObject = bo;
			TheArmy.RegisterWithTeam(oo == null);
		}
		
		if(oo != null)
		{
			_armyOwnerP.mConnectId.Data = NetUtil.GetULinkNetId(oo);
			ConnectionPropertyConfigurator cpc = oo.GetComponent(typeof(ConnectionPropertyConfigurator)) as ConnectionPropertyConfigurator;
			name = "ArmyOf " + _armyOwnerP.mConnectId.Data;
			cpc.RegisterArmy(this.TheArmy, TeamGameObject);
		}else
			name = "AI Team " + _armyOwnerP.mBaseId.Data;
	}
	
	//called when mana is updated
	public void OnManaPropertyUpdate(NetProperty np)
	{
	}
	
	/// <summary>
	/// Client mirror of ServerSetConnectOwner driven by the replicated owner property; a connect id
	/// of 0 marks an AI army.
	/// </summary>
	public void OnConnectionOwnerUpdate(IGameEvent ige)
	{
		int connectId = _armyOwnerP.mConnectId.Data;
		int baseNetId = _armyOwnerP.mBaseId.Data;
		Debug.Log("teamid " + baseNetId);
		GameObject go = NetEntitySystem.Singleton.GetNetEntityGameObject(baseNetId);
		TeamGameObject = go;
		TheArmy.RegisterWithTeam(connectId == 0);
		
		if(connectId != 0)
		{
			name = "ArmyOf " + connectId;
			GameObject oo = NetEntitySystem.Singleton.GetConnectionObject(connectId);
			// The connection object may not exist yet when this update arrives, in which case the
			// army is left unregistered with it and only a warning is logged.
			if(oo != null)
			{
				ConnectionPropertyConfigurator cpc = oo.GetComponent(typeof(ConnectionPropertyConfigurator)) as ConnectionPropertyConfigurator;
				if(cpc != null)
					cpc.RegisterArmy(this.TheArmy, TeamGameObject);
			}else
				Debug.LogWarning("ULINK's initiate and serialization racing issue!! " + connectId);
		}else
			name = "AI Team " + baseNetId;
	}
	
	internal void RegisterFormation(GameObject go)
	{
		int nid = NetUtil.GetNetId(go);
		int teamid = TheArmy.ArmyNetId;
		// Names the formation as the army's net id, an underscore and the formation's own net id,
		// and parents it under this army.
		go.name = teamid + "_" + nid;
		GameUtil.AssignChildParent(go, this.gameObject);
	}
	
	internal void SetCommanderName(string pName)
	{
		Debug.Log("SetCommanderName: " + pName);
		this._armyOwnerP.mCommanderName.Data = pName;
	}
	
	/// <summary>
	/// Adds mana and clamps current mana at the current maximum, so a refund can never overfill.
	/// </summary>
	public void AddCurrentMana(short mana)
	{
		if(_manaP == null) return;
		_manaP.mCurrentMana.Data += mana;
		if(_manaP.mCurrentMana.Data > _manaP.mMaxMana.Data)
			_manaP.mCurrentMana.Data = _manaP.mMaxMana.Data;
	}
	
	/// <summary>
	/// Does nothing when current mana is below the cost. Otherwise the cost moves from current mana
	/// into the unit or skill lock pool, and the task is stamped with the matching card type so
	/// HandleLockedMana knows which pool to drain.
	/// </summary>
	public void DeductCurrentManaOnUseCard(short mana, CardBase cb, UseCardTask uct, bool isUnitLockMana)
	{
		if(_manaP.mCurrentMana.Data < mana)
			return; //not enough mana
		
		_manaP.mCurrentMana.Data -= mana;
		if(_manaP.mCurrentMana.Data < 0)
			_manaP.mCurrentMana.Data = 0;
		
		if(isUnitLockMana) {
			_manaP.mUnitLockMana.Data += mana;
			uct.TheCardType = CardType.Unit;
		}
		else {
			_manaP.mSkillLockMana.Data += mana;
			uct.TheCardType = CardType.Spell;
		}
	}
	
	public void AddMaxMana(short mana)
	{
		if(_manaP != null) _manaP.mMaxMana.Data += mana;
	}
	
	public void DeductMaxMana(short mana)
	{
		_manaP.mMaxMana.Data -= mana;
	}
	
	public float GetMaxMana()
	{
		if(_manaP == null) return 0f;
		return _manaP.mMaxMana.Data;
	}
	
	public void OnCardInstanceProperty(NetProperty np)
	{
		CardInstanceProperty cardProp = np as CardInstanceProperty;
		CardHandTray.Singleton.ClientOnCardInstanceProperty(cardProp, this);
	}
	
	public void AddUseCardTask(UseCardTask uct)
	{
		CardTasks.Add(uct);
	}
	
	/// <summary>
	/// On a task's first frame, a unit task's lock moves from the unit pool to the skill pool, so
	/// every refund below drains the skill pool. Each full 0.2 s step returns ManaRecoveryRate
	/// times max mana, truncated to short. With max 10000, that is 20 per step, and a lock of 50 is
	/// paid back as 20, 20 and then the remaining 10, which ends the task.
	/// </summary>
	void HandleLockedMana()
	{
		for(int i = 0; i < CardTasks.Count; i ++)
		{
			UseCardTask uct = CardTasks[i];
			if(uct.NetGameObject == null)
			{
				if(uct.ElapsedTime == 0 && uct.TheCardType == CardType.Unit)
				{
					_manaP.mUnitLockMana.Data -= uct.ManaLockValue;
					_manaP.mSkillLockMana.Data += uct.ManaLockValue;
				}
				uct.ElapsedTime += Time.deltaTime;
				// A while loop rather than an if, so a long frame pays out every step that
				// elapsed.
				while(uct.ElapsedTime >= ClientUpdateInterval)
				{
					float manaReturn = ManaRecoveryRate * GetMaxMana();
					if(uct.ManaReturned + manaReturn >= uct.ManaLockValue)
					{
						manaReturn = (uct.ManaLockValue - uct.ManaReturned);
						CardTaskEnds.Add(uct);
					}
					uct.ManaReturned += (short)manaReturn;
					
					AddCurrentMana((short) manaReturn);
					_manaP.mSkillLockMana.Data -= (short) manaReturn;
					
					uct.ElapsedTime -= ClientUpdateInterval;
				}
			}
		}
		if(CardTaskEnds.Count > 0)
		{
			for(int i = 0; i < CardTaskEnds.Count ; i ++)
			{
				CardTasks.Remove(CardTaskEnds[i]);
			}
			CardTaskEnds.Clear();
		}
	}
	
	PlayerManaAgent _manaAgent;
	/// <summary>
	/// The agent is created once and then drawn from Update on every frame.
	/// </summary>
	internal void CreatManaAgent()
	{
		if(_manaAgent == null)
			_manaAgent = new PlayerManaAgent(this.TheArmy);
	}
	
	public ServerSlot TheServerSlot {get; set;}
	
	private void OnArmyScoreProperty(NetProperty np)
	{
	}
	
	/// <summary>
	/// The kill count rises even when myTroop is null, but trophy counters only advance when the
	/// killing formation is known, by matching killer and victim formation classes.
	/// </summary>
	public void FormationKilled (Formation myTroop, Formation killedEnemy )
	{
		armyScoreP.mKillCount.Data += 1;
		
		if(myTroop != null)
		{
			FormationClass idFC = myTroop.PConfig.GetFormationType();
			FormationClass kiFC = killedEnemy.PConfig.GetFormationType();
			
			if(idFC == FormationClass.Range && kiFC == FormationClass.Melee)
				armyScoreP.TheTrophyData.RangeKMelee ++;
			
			if(idFC == FormationClass.Mount && kiFC == FormationClass.Range)
				armyScoreP.TheTrophyData.MountKRange ++;
			
			if(idFC == FormationClass.Melee && kiFC == FormationClass.Mount)
				armyScoreP.TheTrophyData.MeleeKillMount ++;
			
			if(kiFC == FormationClass.Magic)
				armyScoreP.TheTrophyData.KillMagic ++;
			
			if(idFC == FormationClass.Magic && kiFC == FormationClass.Magic)
				armyScoreP.TheTrophyData.MagicKillMagic ++;
		}
	}
	
	public void FormationLost (Formation lostFormation)
	{
		armyScoreP.mDeathCount.Data += 1;
		
	}
	
	/// <summary>
	/// The score always adds to the capture total and to the trophy counter for the matching
	/// category.
	/// </summary>
	public void RecordCapturePoint(int score, CapturePointCategrory cpc)
	{
		armyScoreP.mCaptureScore.Data += score;
		if(cpc == CapturePointCategrory.CapturePoint)
			armyScoreP.TheTrophyData.CaptureCPt += score;
		
		if(cpc == CapturePointCategrory.PowerPoint)
			armyScoreP.TheTrophyData.CapturePPt += score;
	}
	
	public void UsedACard(CardBase cb)
	{
		if(cb.TheCardType == CardType.Spell)
			armyScoreP.mCardUsed_Spell.Data ++;
		if(cb.TheCardType == CardType.Unit)
		{
			if(cb.IsBuildingCard())
				armyScoreP.mCardUsed_Building.Data ++;
			else
				armyScoreP.mCardUsed_Unit.Data ++;
		}
	}
		
	public void RetrieveScore(ref PlayerResult res)
	{
		res.name = TheArmy.CommanderName;
		res.formationKilled = armyScoreP.mKillCount.Data;
		res.formationLost = armyScoreP.mDeathCount.Data;
		res.captureScore = armyScoreP.mCaptureScore.Data;
		res.cardUsedCount = armyScoreP.GetTotalCardUsed();
	}
	
	public void ReadConfigParameter(ISpawner sp)
	{
	}
	
	/// <summary>
	/// Coroutine: waits the champion card cooldown, then resets it on the hand agent.
	/// </summary>
	public IEnumerator CooldownChampion()
	{
		yield return new WaitForSeconds(CardHandAgent.ChampionCardCooldown);
		TheCardHandAgent.ResetChampionCooldown();
	}
	
	/// <summary>
	/// Trophy results, sent from server to client
	/// </summary>
	internal void UpdateTrophyProperty()
	{
		// Requires at least four entries, one 16-bit mask per trophy property.
		List<ushort> tropRes = armyScoreP.TheTrophyResult;
		if(tropRes != null)
		{
			_trophyP.mTrophy1.Data = tropRes[0];
			_trophyP.mTrophy2.Data = tropRes[1];
			_trophyP.mTrophy3.Data = tropRes[2];
			_trophyP.mTrophy4.Data = tropRes[3];
		}
	}
	
	public void OnTrophyResultProperty(NetProperty np)
	{
		Debug.LogError("Receive Trophies 1 " + _trophyP.mTrophy1.Data);
		Debug.LogError("Receive Trophies 2 " + _trophyP.mTrophy2.Data);
		Debug.LogError("Receive Trophies 3 " + _trophyP.mTrophy3.Data);
		Debug.LogError("Receive Trophies 4 " + _trophyP.mTrophy4.Data);
		// Only the army this client controls unpacks trophies.
		if(ClientManager.Singleton.ArmyInControl == this.TheArmy)
		{
			List<ushort> tropRes = new List<ushort>();
			tropRes.Add(_trophyP.mTrophy1.Data);
			tropRes.Add(_trophyP.mTrophy2.Data);
			tropRes.Add(_trophyP.mTrophy3.Data);
			tropRes.Add(_trophyP.mTrophy4.Data);
			// 64 trophy indices over four 16-bit masks: index 20 reads mask 1 (20/16) at bit 4
			// (20%16), value 16, and is awarded when that bit is set.
			for(int i = 0; i < 64 ; ++i)
			{
				int idx1 = i/16;
				int idx2 = i%16;
				int mask = (1 << idx2);
				int resu = tropRes[idx1];
				if((resu & mask) > 0)
				{
					Debug.LogError("Trophy " + i + " Awarded ");
					SonyNpMain.Singleton.AssignTrophy(i);
				}
			}
		}
	}
}
