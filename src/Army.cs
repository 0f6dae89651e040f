/*
 * Wraps one army's GameObject and its ArmyPropertyConfigurator, and reads mana, commander name,
 * card hand and network id through that configurator. It also holds the army's formation lists.
 * RegisterWithTeam must run before TheTeam or GetPlayerIndexInTeam are used, because it fills
 * both. At game end SaveToDB starts the result save, and the callback stores success in the score
 * flag that SaveGameToDBEnd reads back.
 */
using UnityEngine;
using System.Collections.Generic;
using uLink;

public class Army {
	
	public List<Formation> UnitFormations;
	public List<Formation>	Formations;
	
	public	Army(GameObject obj, ArmyPropertyConfigurator pc)
	{
		this.gameObject = obj;
		_pConfig = pc;
		this.Formations = new List<Formation>();
		this.UnitFormations = new List<Formation>();
		
		Wolfkins = new List<Formation>();
		
		// Both components are read once here from the passed GameObject, and ArmyNetId depends on
		// _netInfo having been found.
		_netInfo = gameObject.GetComponent(typeof(NetInfo)) as NetInfo;
		TheClientLogic = gameObject.GetComponent( typeof( ArmyClientLogic ) ) as ArmyClientLogic;
	}
	
	public Team TheTeam{ get; set; }
	int _playerIdxInTeam;
	
	ArmyPropertyConfigurator	_pConfig;

	public float CurrentMana{ get{ return _pConfig.CurrentMana; } }	
	public float MaxMana{ get{ return _pConfig.GetMaxMana(); } }
	
	NetInfo	_netInfo;
	
	public int ArmyNetId{ get{ return _netInfo.NetId; } }
	
	public GameObject gameObject;
	public ArmyPropertyConfigurator TheConfig{ get{ return _pConfig; } }
	
	
	public ArmyClientLogic TheClientLogic{ get; private set; }
	
	public List<Formation>	Wolfkins;

	internal void RegisterWithTeam(bool isAI)
	{
		GameObject teamGameObj = _pConfig.TeamGameObject;
		
		SpawnNexusPropertyConfigurator newTeam = teamGameObj.GetComponent( typeof(SpawnNexusPropertyConfigurator) ) as SpawnNexusPropertyConfigurator;
		
		this.TheTeam = newTeam.TheTeam;

		
		// The value AddArmy returns is kept as this army's slot index within the team.
		_playerIdxInTeam = TheTeam.AddArmy(this, isAI);
	}	
	
	public string CommanderName{ 
		get {return _pConfig._armyOwnerP.mCommanderName.Data;}
	}
	
	public int GetPlayerIndexInTeam ()
	{
		return _playerIdxInTeam;
	}
	
	public CardHandAgent TheCardHandAgent
	{
		get{
			return _pConfig.TheCardHandAgent;
		}
	}
	
	public int GetWolfkinCount()
	{
		int wolfkinCount = 0;		
		// Counts over Formations by the Wolfkin trait flag, without consulting the separate
		// Wolfkins list.
		for(int j = 0; j < Formations.Count; j++)
		{
			if(Formations[j].PConfig.TheFormationStats.TheTraits.IsWolfkin)
			{
				++wolfkinCount;
			}
		}
		
		return wolfkinCount;
	}

	internal void SaveToDB( GameStatus TheGameStatus )
	{
		// The team-wide health delta is copied into the trophy data before the branch, so armies
		// without a server slot get it too.
		_pConfig.armyScoreP.TheTrophyData.DeltaHealth = TeamManager.Singleton.DeltaHealth;
		
		// An AI army has no player slot and no result to save.
		if(_pConfig.TheServerSlot == null)
		{
			_pConfig.armyScoreP.SaveToDB = true;
			return;
		}
		PlayerDBSummary dbSum = _pConfig.TheServerSlot.ThePlayerDB;
		
		dbSum.SaveFinalGameResult( TheGameStatus, _pConfig.armyScoreP,  new DBSaveCallBack( SaveToDBCallBack ) );
		
		TheConfig.UpdateTrophyProperty();
	}
	
	public void SaveToDBCallBack( uGameDB.Request saveRequest)
	{
		// Until this callback runs, SaveGameToDBEnd returns whatever the flag held before the save
		// started.
		_pConfig.armyScoreP.SaveToDB = saveRequest.isSuccessful;
		
		Debug.LogError( "Save Final Game Result Call Back Succeed? " + saveRequest.isSuccessful );
		
	}

	internal bool SaveGameToDBEnd()
	{
		return _pConfig.armyScoreP.SaveToDB;
	}
}
