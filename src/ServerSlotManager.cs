/*
 * Process-wide registry of server player slots keyed by uLink player, plus the team base objects
 * and the AI armies. OnPlayerLogin reads name, password and lobby token from the login data, then
 * either reattaches an existing slot with the same name or builds a new one. Database login
 * replies reach the slot through DBLoginCallBack. SpawnerManager registers team bases through
 * AddSpawnBase, and each ServerSlot indexes that list with its own base index.
 */
using UnityEngine;
using System.Collections.Generic;

public class ServerSlotManager
{
	/// <summary>
	/// The key is the slot's current player; on reconnect the entry moves to the new player key.
	/// </summary>
	public Dictionary< uLink.NetworkPlayer, ServerSlot > PlayerSlotMap = new Dictionary<uLink.NetworkPlayer, ServerSlot>();

	//---------------------------------------------------------------
	public List<GameObject> TeamBaseObjects = new List<GameObject>();
	public List<Army> AIArmy = new List<Army>();
	
	private static readonly ServerSlotManager _instance = new ServerSlotManager();

	public static ServerSlotManager Singleton
	{
		get { return _instance; }
	}

	
	public void DBLoginCallBack(uLink.NetworkPlayer player, string playerName, UserPlayerEntry upe)
	{
		// Throws KeyNotFoundException if the slot has left the map before the reply arrives.
		ServerSlot ss = PlayerSlotMap[player];
		ss.OnDataBaseLogin(playerName, upe);
	}

	public void OnPlayerLogin(uLink.NetworkPlayer player)
	{
		//---------- Read Stream -------------	
		GameUtil.Log1Red("uLink_OnPlayerConnected");
		
		
		// Defaults used when the player sends no login data; the values are read in the order
		// name, password, token.
		string playerName = "Nameless";
		string playerPwd = "TTT";
		int lobbyToken = 0;
		if (player.loginData != null)
		{
			player.loginData.TryRead<string>(out playerName);
			player.loginData.TryRead<string>(out playerPwd);
			player.loginData.TryRead<int>(out lobbyToken);
		}
		
		GameUtil.Log1Red("uLink_OnPlayerConnected Name = " + playerName);
		//Search Reconnect List
		ServerSlot thisServerSlot = null;
		
		//---------------------------------------
		foreach (KeyValuePair< uLink.NetworkPlayer, ServerSlot> kvp in PlayerSlotMap)
		{
			ServerSlot ss = kvp.Value;
			if (ss.PlayerName == playerName){
				thisServerSlot = ss;
				break;
			}
		}
		if (thisServerSlot != null)  //reconnection
		{
			// A reconnect must pass the same check as a new player, the lobby token in lobby mode
			// and the stored password otherwise. On failure the method just returns, leaving the
			// map and the connection as they are.
			if (Configuration.Singleton.UseLobby && !VerifyLobbyUser(playerName, lobbyToken))
				return;
			if (!Configuration.Singleton.UseLobby && thisServerSlot._password != playerPwd)
				return;
			// The entry is rekeyed before the slot's player changes, so Remove still uses the old
			// key.
			PlayerSlotMap.Remove(thisServerSlot.player);
			PlayerSlotMap.Add(player, thisServerSlot);
			thisServerSlot.player = player;
			thisServerSlot.OnReconnect();
		}
		else //new connection
		{
			//---------------------------------------
			if (Configuration.Singleton.UseLobby)
			{
				if ( VerifyLobbyUser(playerName, lobbyToken) )
					thisServerSlot = new ServerSlot(player, playerName, playerPwd, lobbyToken);
			}else{
				thisServerSlot = new ServerSlot(player, playerName, playerPwd, lobbyToken);
			}
			// A failed lobby check leaves the slot null, so nothing is added. A slot still waiting
			// for the database is added, because DBLoginCallBack must find it.
			if (thisServerSlot != null  && thisServerSlot.TheState != SlotState.LoginFailed)
			{
				PlayerSlotMap.Add(player, thisServerSlot); //Create a new server side player slot
			}
		}
	}
	
	/// <summary>
	/// Walks the session's parallel name and token lists; the first matching name decides, passing
	/// only if the token at that index matches, and an unknown name fails. Example: names [a, b],
	/// tokens [7, 9]: b with 9 passes, b with 7 fails.
	/// </summary>
	private bool VerifyLobbyUser(string playerName, int token)
	{
		Debug.Log("Configuration.Singleton.UseLobby");
		List<string> unames = LobbyServer.TheGameSession.mClientIDs.Data;
		List<int> ltokens = LobbyServer.TheGameSession.mTokens.Data;
		Debug.Log("User numbers = " + unames.Count);
		for(int i = 0; i < unames.Count;i++)
		{
			string v = unames[i];
		
			Debug.Log("v ==  " + v + " playerName " + playerName);
			if (v == playerName)
			{
				if (ltokens[i] == token)
				{
					Debug.Log("ServerSlot create " + v);
					Debug.Log("Checking: Server side pass the LobbyUser verification");
					return true;
				}
				else
				{
					return false;
				}
			}
		}
		Debug.Log("FAIL to create ServerSlot  " + playerName);
		return false;
	}
	
	public void OnPlayerDisconnected(uLink.NetworkPlayer player)
	{
		// uLink removes the player's objects and buffered RPCs first; the slot stays in the map,
		// marked DisConnected, so a later login by name can reattach it.
		uLink.Network.DestroyPlayerObjects(player);
		uLink.Network.RemoveRPCs(player);
		
		if (PlayerSlotMap.ContainsKey(player))
		{
			ServerSlot slot = PlayerSlotMap[player];
			slot.OnPlayerDisconnected();
			slot.TheState = SlotState.DisConnected;
		}
		else
		{
			Debug.LogWarning("could not find the key: player");
		}
	}
	//----------------------------------
		
	//-------------  Called by the spawner to add the team base object in it ----------
	internal void AddSpawnBase(GameObject go)
	{
		// With AI formations enabled, each base gets an AI army as soon as it is registered.
		TeamBaseObjects.Add(go);
		if ( GameUtil.EnableAIFormation == true)
		{
			SpawnArmy(go);
		}
	}
	/// <summary>
	/// Does nothing once any AI army exists, including armies already made by AddSpawnBase;
	/// otherwise it gives one AI army to each registered base.
	/// </summary>
	public void SpawnAI()
	{
		//Only the first time spawn AI. 
		if(AIArmy.Count > 0) return;
		// Step 0 Go through all spawn base find team association. 
		for(int i = 0; i < TeamBaseObjects.Count; i++)
		{
			GameObject go = TeamBaseObjects[i];
			SpawnArmy(go);
		}
	}
	
	/// <summary>
	/// Creates an army with no connection object, bound to the given base and named by its place in
	/// AIArmy, so the first one is "AI Team 1".
	/// </summary>
	private void SpawnArmy(GameObject go)
	{
		// Step 1. Create Army
		NetObjectInfo noi = NetEntitySystem.Singleton.SpawnNetObjectServer(NetObjectEnum.Army, Vector3.zero, ReservedNetID.INVALID);
		GameObject ai = noi.TheObject;

		// Step 2. Extract Configurator
		ArmyPropertyConfigurator apc;
		apc = ai.GetComponent(typeof(ArmyPropertyConfigurator)) as ArmyPropertyConfigurator;
		{
			// Setp 3. Link With Connection Object
			apc.ServerSetConnectOwner(null, go);
			// Setp 4. Add Name
			apc.SetCommanderName("AI Team " + (AIArmy.Count + 1));
			AIArmy.Add(apc.TheArmy);
		}
	}
}
