/*
 * Runs the match lifecycle through three server-written properties: game status with a counter,
 * game time, and client config. On the server, OnPlayerFirstConnect starts WaitForPlayer and
 * OnTeamFinalized starts CountDown. Whichever reaches GameStart first sets InGame and starts
 * UpdateGameTime, which calls DetermineWinner when the synced time reaches zero. StopGame saves to
 * the database, signals Shutdown, waits out the disconnects and reports the session end to the
 * lobby. On clients, the registered handlers apply status, time and config changes to the UI,
 * logging and unit scales.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;
using uLink;
using uLobby;
using uGameDB;

public class SystemPropertyConfigurator : UnityEngine.MonoBehaviour, IPropertyConfigurator 
{
	public static SystemPropertyConfigurator Singleton; 
	
	private GameStatusProperty _gameStatusP;

    //synced time
    GameTimeProperty _gameTimeP; 
	public GameClientConfigProperty LogP;
	
	/// <summary>
	/// Singleton is assigned here and again in Awake, so it points at the most recently created
	/// instance.
	/// </summary>
	public SystemPropertyConfigurator()
	{
		Singleton = this;	
	}
	private int connectedPlayers ;
	public PropertyManager ThePropertyManager { get; set; }
	
	void Awake()
    {
        RegisterProperties();
        RegisterPropertyEvent();
		Singleton = this;
		GameUtil.AssignChildParent(gameObject, GameUtil.FindObject("ConnectionEntities"));
		name = "GamePropertyEntity";
	}
	
	void Start()
	{
		
	}

	public GameStatus TheGameStatus;
	void Update()
	{
		if(GameUtil.IsClient())
		{
			// The camera UI is switched on whenever the match is not in progress or F12 is
			// pressed; nothing here switches it off.
			if(GameUtil.TheGameStatus != GameStatus.InGame ||  Input.GetKeyDown(KeyCode.F12))
			{
				if(!ClientCameraUI.Singleton.enabled) ClientCameraUI.Singleton.enabled = true; 
				
			}
		}
		else{
		}
    }

    public void RegisterPropertyEvent()
    {
        if (GameUtil.IsServer()) return;

        ThePropertyManager.AddPropertyHandler(typeof(GameStatusProperty), OnGameStatusProperty);
        ThePropertyManager.AddPropertyHandler(typeof(GameTimeProperty), OnGameTimeProperty);
		ThePropertyManager.AddPropertyHandler(typeof(GameClientConfigProperty), OnGameClientConfigProperty);
    }
	
	
    public void RegisterProperties()
    {
        ThePropertyManager = GetComponent(typeof(PropertyManager)) as PropertyManager;
        // An early return skips creating _gameStatusP, _gameTimeP and LogP, and the iOS log switch
        // only affects a config property made in this call.
        if (ThePropertyManager.Properties.Count > 0)
        {
            return;
        }

        _gameStatusP = new GameStatusProperty();
		ThePropertyManager.AddServerProperty(_gameStatusP);
		
		_gameTimeP = new GameTimeProperty();
		ThePropertyManager.AddServerProperty(_gameTimeP);
		
		LogP = new GameClientConfigProperty();
		ThePropertyManager.AddServerProperty(LogP);
		if(GameUtil.ThePlatForm == PlatFormTarget.IOS)
			LogP.mEnableLog.Data = 0;
    }
	
	public void OnGameClientConfigProperty(NetProperty np)
	{
		GameClientConfigProperty el = np as GameClientConfigProperty;
		// Any nonzero byte enables logging. A unit type of NULL stops here, so a config update can
		// toggle logging without rescaling units.
		GameUtil.EnableLog = !(el.mEnableLog.Data == 0);
		
		ActorEnum tIndex = (ActorEnum)el.mUnitType.Data;
		if(tIndex == ActorEnum.NULL) 
		{
			return;
		}
		FormationUnitStat fus = FormationDataMB.Singleton.GetFormationStat(tIndex);
		if(fus != null)
		{
			float tscale = el.mUnitScale.Data;
			Debug.LogError("Apply scale " + tscale + " to " + tIndex);
			fus.InGameUnitScale = tscale;
			// The scale is stored on the shared stat and then passed to every formation spawner in
			// AllFormations through OnScaleUpdate.
			foreach(FormationMemSpawner fms in FormationMemSpawner.AllFormations)
			{
				fms.OnScaleUpdate(tIndex, tscale);
			}
		}
	}

    public void OnGameTimeProperty(NetProperty np)
    {
        GameTimeProperty el = np as GameTimeProperty;
        TeamHealthAgent.DisplaySystemTime(el.mTime.Data);
    }

    public void OnGameStatusProperty(NetProperty np)
    {
        GameStatusProperty el = np as GameStatusProperty;
        GameUtil.TheGameStatus = (GameStatus) (int)el.mStatus.Data;
		GameStatus tst = (GameStatus) el.mStatus.Data;
		if(tst == GameStatus.Countdown) 
        {
			MessageCenter.Singleton.Log("" + tst + " " +  el.mCount.Data);
        } 
        else if (tst == GameStatus.Waiting)
        {
            int countDown = el.mCount.Data;
            MessageCenter.Singleton.Log("Waiting for other players " + countDown + "s");
            ClientGameConnectionScreen.Singleton.ShowWaiting(countDown);
        }
		else if(tst == GameStatus.Shutdown)
		{
			
			// Shutdown disconnects, clears the last buffer and the lobby and matchmaking flags,
			// then shows the card gallery again.
			Debug.LogError("Time to Disconnect from Server");
            uLink.Network.Disconnect();
            GameUtil.ClearLastBuffer();

            SelectorManager.Singleton.OnDisconnectFromServer();
			SceneManagement.Singleton.SceneFromLobby = SceneEnum.NONE;
			LobbyClient.ClientLoaded = false;
			MatchmakeProcessing.ServerFounded = false;
			CardUnitGallery.Singleton.gameObject.SetActive(true);
			Debug.LogError("Disconnect from Server NOW");
		}
		else if(tst == GameStatus.InGame)
		{
			ClientGameInstanceInitializer.Singleton.EnterInstance();
			
			MessageCenter.Singleton.Log("Game Status " + tst);
		}
		else 
		{
			MessageCenter.Singleton.Log("Game Status " + (GameStatus)el.mStatus.Data);	
		}
    }

    public void OnTeamFinalized()
    {
        Debug.LogError("OnTeamFinalized");
        // With the counter at 5, CountDown lowers it to 4, 3, 2 and 1 with a one-second wait after
        // each, then to 0 with no wait, so GameStart runs about four seconds later.
        UpdataGameStatus(GameStatus.Countdown);
		TheGameStatus = (GameStatus) _gameStatusP.mStatus.Data;
		_gameStatusP.mCount.Data = 5;
		StartCoroutine(CountDown());
    }
	 
	IEnumerator  WaitForPlayer()
	{
		WaitForSeconds OneSecondWait = new WaitForSeconds(1.0f);
		// The counter starts at 0 and rises once per second. With the lobby, the game starts once
		// connectedPlayers equals the session's client ID count, or when the counter passes 60,
		// which is the 61st tick. Without the lobby it starts after the first second.
		while(_gameStatusP.mCount.Data < 255)
		{
			_gameStatusP.mCount.Data ++;
			if(_gameStatusP.mCount.Data != 0) 
				 yield return OneSecondWait;
			
			if(Configuration.Singleton.UseLobby) 
			{
				
				List< string> users = LobbyServer.TheGameSession.mClientIDs.Data;
				if(connectedPlayers == users.Count)
				{
					GameStart();
					yield break;
				}
				else
				{
					if(_gameStatusP.mCount.Data > 60) 
					{
						Debug.LogError("after 1 min wait, game start");
						GameStart();
						yield break;
					}
				}
			}
			else
			{
				GameStart();
				yield break;
			}
		}
		GameStart();
		yield break;
	}
	
    IEnumerator CountDown()
    {
		WaitForSeconds OneSecondWait = new WaitForSeconds(1.0f);
		
		while (_gameStatusP.mCount.Data > 0)
        {
            _gameStatusP.mCount.Data--;
			if(_gameStatusP.mCount.Data != 0) 
			{
				yield return OneSecondWait;
			}
		}
		GameStart();
		yield break;
    }

    void UpdataGameStatus(GameStatus gs)
    {
        _gameStatusP.mStatus.Data = (byte)gs;
        GameUtil.TheGameStatus = gs;
    }
	
	internal void GameStart()
	{
		// Both WaitForPlayer and CountDown call GameStart, and this check stops a second call from
		// starting another UpdateGameTime.
		if(_gameStatusP.mStatus.Data == (byte) GameStatus.InGame)
		{
			return;	
		}
        Debug.LogError("GameStart now " + Time.frameCount);
		
        UpdataGameStatus(GameStatus.InGame);
        StartCoroutine(UpdateGameTime());
    }

    public short GetGameTime()
    {
        // Returns 0 before RegisterProperties has created the properties. The status and time
        // properties are created together, so checking one covers both.
        if (Singleton._gameStatusP == null) return 0;
        return Singleton._gameTimeP.mTime.Data;
    }

    IEnumerator UpdateGameTime()
    {
        // Only whole seconds count: 2.97 casts to 2 and 3.01 to 3, and only that change refreshes
        // TheTimePassed and the displayed time. The loop ends when the status leaves InGame, or
        // after requesting a winner once the synced time is 0.
        float time = 0;
        while (GameUtil.TheGameStatus == GameStatus.InGame)
        {
            time += Time.deltaTime;
            ushort st = (ushort)time;
            if (st != _gameTimeP.TheTimePassed)
            {
                _gameTimeP.TheTimePassed = st;

				if(_gameTimeP.mTime.Data < 0)
				{
	                _gameTimeP.mTime.Data = 0;
				}
                TeamHealthAgent.DisplaySystemTime(_gameTimeP.mTime.Data);
            }

            if (_gameTimeP.mTime.Data == 0)
            {
                TeamManager.Singleton.DetermineWinner();
                yield break;
            }
            yield return null;
        }
        yield break;
    }

    public void ReadConfigParameter(ISpawner sp)
    {
		
    }

    internal void SignalClientToDisconnect()
    {
        _gameStatusP.mStatus.Data = (byte)GameStatus.Shutdown;
    }
	
	/// <summary>
	/// The order matters: start the database save, wait it out while the teams' results reach the
	/// clients, then tell clients to disconnect and wait out the disconnects before shutting down.
	/// </summary>
	public void StopGame() 
	{
		TeamManager.Singleton.SaveGameToDB();
        StartCoroutine(SaveAndExitAppRoutine());
	}
	
	
	public IEnumerator SaveAndExitAppRoutine()
	{
		while (!TeamManager.Singleton.SaveGameResultToDBEnd())
        {
			Debug.LogError("wait for db to save game result");
			yield return null;
		}
		// A state send carries the results before the shutdown that makes the clients leave.
		yield return new WaitForSeconds(1.0f);
		SignalClientToDisconnect();
        Debug.LogError("Call ExitAppRoutine");
		// Clients disconnect on seeing Shutdown. This routine polls each frame until no connection
		// remains, then disconnects the database, waits for that to finish plus three seconds, and
		// sends GameSessionEndCmd to the lobby.
		while(uLink.Network.connections.Length != 0)
		{
			yield return null;
		}
		
	    if (uLink.Network.connections.Length == 0)
        {
            yield return new WaitForSeconds(1.0f);
            Debug.LogError("Disconnect from Database");
			MyGameDBConnection.DisconnectFromDB();
			while(uGameDB.Database.isConnected)
			{
				Debug.LogError("still connected. wait");
				yield return null;
			}
			yield return new WaitForSeconds(3.0f);
			GameSessionEndCmd cc= new GameSessionEndCmd();
			cc.SendLobbyRPC(LobbyPeer.lobby);
            Debug.LogError("Shutdown!");
			if(!Configuration.Singleton.UseLobby)
			{
			}
			yield break;
        }
	}
	
	internal void OnPlayerFirstConnect()
	{
		// WaitForPlayer compares connectedPlayers against the lobby's client list. With the lobby,
		// only the first connection starts the wait. Without it, each connection resets the
		// counter and starts another WaitForPlayer, and the status check in GameStart turns later
		// starts into no-ops.
		connectedPlayers++;
		Debug.LogError ("Start game Timer now");

        if (Configuration.Singleton.UseLobby)
		{
			List< string> users = LobbyServer.TheGameSession.mClientIDs.Data;
			if(connectedPlayers == 1)
			{
				_gameStatusP.mCount.Data = 0;
			    StartCoroutine(WaitForPlayer());
			}
		}
		else
		{
			_gameStatusP.mCount.Data = 0;
			StartCoroutine(WaitForPlayer());
		}
	}
}
