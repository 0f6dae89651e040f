/*
 * Map markers that the server collects into SpawnerManager at start; every marker then hides
 * itself, and artist map mode disables a marker before that.
 */
using UnityEngine;

[System.Serializable]
public class SpawnParameter
{
	public SpawnParameter(){	
	}
}

public class NetEntitySpawner : MonoBehaviour, ISpawner
{
	public NetEditorTypeEnum TheNetType;
	public NetEditorTeamBaseEnum TheTeamBelong;

	//Merging to get a SortIdx field
	public int SortIdx
	{
		get{ 
			// The type goes in the upper bits and the team in the low five: type 2 with team 1
			// gives 64 + 1 = 65.
			int retValue = ((int)TheNetType << 5) + (int)TheTeamBelong;	// Bit concatenation
			return retValue;
		}
	}
	
	public ReservedNetID GetReserveredNetId()
	{
		if (TheNetType == NetEditorTypeEnum.TeamBase)
		{
			if (TheTeamBelong == NetEditorTeamBaseEnum.TeamBase1)
			{
				return ReservedNetID.TeamBase1;
			}
			if (TheTeamBelong == NetEditorTeamBaseEnum.TeamBase2)
			{
				return ReservedNetID.TeamBase2;
			}
		}
		return ReservedNetID.NONE;
	}
	
	void Awake()
	{
		if (GameUtil.ArtiestMapMode)
		{
			// A disabled behaviour gets no Start call, so the marker is neither registered nor
			// hidden.
			this.enabled = false;
		}
	}
	
	void Start()
	{
		if (GameUtil.IsServer())
		{
			SpawnerManager.Singleton.AddNetEntitySpawner(this);
		}		
		this.gameObject.SetActive(false);
	}


}
