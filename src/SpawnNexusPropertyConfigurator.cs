/*
 * Sets up a team's base object by registering health, position, DegreeY and game-result properties
 * on its PropertyManager, and on clients hooks handlers that react when those properties change.
 * DeductHealth lowers health, and the first drop to zero asks TeamManager to pick a winner.
 * SetGameStatus writes the outcome that clients handle in OnGameResultProperty. A TeamHealthAgent
 * mirrors health and is ticked in Update; the server creates it when the net ID arrives, and a
 * client creates it when the team controller event fires.
 */
using UnityEngine;
using uLink;

public class SpawnNexusPropertyConfigurator : UnityEngine.MonoBehaviour, IPropertyConfigurator, INavigatable
{
	
	public PropertyManager ThePropertyManager {get; set;}
	public NetEditorTeamBaseEnum TheTeamBelong;				// Set in the prefab
	
	public HealthAgent MyHealthAgent{get;set;}
	public Team TheTeam {get;set;}
	public TeamHealthAgent MyTeamHealthAgent{get;set;}
	

	void Awake()
	{
		if(MyHealthAgent == null)
		{
		}
		// TheTeam has to exist before NetIDUpdateHandler or OnClientArmyTeamAssign runs, because
		// both pass it to a new TeamHealthAgent.
		TheTeam= new Team(gameObject,this);
        RegisterProperties();
        RegisterPropertyEvent();
		
		NetInfo info = GetComponent(typeof(NetInfo)) as NetInfo;
		info.NetIDUpdateEvent += NetIDUpdateHandler; 
		if(GameUtil.IsClient())
			ClientManager.TheTeamControllerEvent+=OnClientArmyTeamAssign;
	}
	
	void Start()
	{
		GameUtil.AssignChildParent(gameObject, GameUtil.FindObject("ConnectionEntities"));
	}
	
	public void NetIDUpdateHandler(int netid)
	{
		// The name comes from the net ID, so ID 17 gives "Base 17". Clients apply the flag colour
		// when the team controller event fires, while the server applies it at once.
		name = "Base "+ netid;
		if(MyHealthAgent != null) MyHealthAgent.OnNameUpdate();
		
		if(GameUtil.IsServer() == true)
		{
			if(MyTeamHealthAgent == null)
			{
				MyTeamHealthAgent = new TeamHealthAgent(TheTeam);
			}
		}
        if(GameUtil.IsClient()) 
			ClientManager.TheTeamControllerEvent+=UpdateFlagColor;
		else 
			UpdateFlagColor();
	}
	
	public void OnClientArmyTeamAssign()
	{
		if(MyTeamHealthAgent == null)
		{
			MyTeamHealthAgent = new TeamHealthAgent(TheTeam);
		}
	}
	
	void UpdateFlagColor()
	{
		// Only the first material of the first SkinnedMeshRenderer found on this object or its
		// children is tinted; with no such renderer nothing changes.
		SkinnedMeshRenderer renderer = GetComponentInChildren(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
		if(renderer == null) return;
		Material mat = renderer.materials[0];
		Color c = ColorUtil.GetColor(gameObject, ColorTarget.Flag);
		if(c.r == 0) c.r = 0.1f;
		mat.SetColor("_FlagColor", c );
		mat.SetColor("_LogoColor", ColorUtil.GetColor(gameObject, ColorTarget.FlagLogo) );
	}
	
	void Update ()
	{
		if(MyTeamHealthAgent != null) MyTeamHealthAgent.OnUpdate();
		if(MyHealthAgent != null) MyHealthAgent.Update();
		
		
	}
	
	public void RegisterPropertyEvent()
	{
		// Handlers are wired only on clients; the server writes these properties rather than
		// listening to them.
		if(GameUtil.IsServer()) return;
		
		ThePropertyManager.AddPropertyHandler(typeof(HealthProperty), OnHealthProperty);
		ThePropertyManager.AddPropertyHandler(typeof(GameResultProperty), OnGameResultProperty);		
	}

	public void OnHealthProperty(NetProperty np)
	{
		HealthProperty el = np as HealthProperty;
        if(MyTeamHealthAgent != null)
        {
			MyTeamHealthAgent.UpdateTeamHealth(el.mCurrentHealth.Data, el.mMaxHealth.Data);
        }
	}

	private HealthProperty _healthP;
	public HealthProperty HealthP
	{
		get { return _healthP; }
	}
	
	public GameResultProperty GameResultP { get; private set;}
	
	public void RegisterProperties()
	{
		
		ThePropertyManager = GetComponent(typeof(PropertyManager)) as PropertyManager;
		// Returning early leaves _healthP and GameResultP unassigned, so SetInitialHealth,
		// DeductHealth and SetGameStatus depend on this call having added the properties.
		if(ThePropertyManager.Properties.Count >0)
		{
			return;
		}

		_healthP = new HealthProperty();
		ThePropertyManager.AddServerProperty(_healthP);
		
        ThePropertyManager.AddServerProperty(new Position96_Property());

        ThePropertyManager.AddServerProperty(new DegreeYProperty());

		GameResultP = new GameResultProperty();
		ThePropertyManager.AddServerProperty(GameResultP);
	}

    public void SetInitialHealth(int maxHealth)
    {
		_healthP.mMaxHealth.Data = maxHealth;
		_healthP.mCurrentHealth.Data = maxHealth;
        if(MyTeamHealthAgent != null)
        {
			MyTeamHealthAgent.UpdateTeamHealth(maxHealth, maxHealth);
        }
    }

    public void DeductHealth(int v)
    {
		// Worked example: at 30 health a hit of 50 clamps to 0 instead of going negative, and
		// wasAlive is true, so DetermineWinner runs and the base tips 90 degrees about X. Any
		// later hit finds health already at 0, so wasAlive is false and neither step repeats.
		bool wasAlive = _healthP.mCurrentHealth.Data != 0;
		
        if (_healthP.mCurrentHealth.Data < v)
        {
			_healthP.mCurrentHealth.Data = 0;
        }
        else
        {
            _healthP.mCurrentHealth.Data -= v;
			
        }
		if(MyTeamHealthAgent != null)
        {
			MyTeamHealthAgent.UpdateTeamHealth(_healthP.mCurrentHealth.Data, _healthP.mMaxHealth.Data);
        }
		// check win lose
		if(_healthP.mCurrentHealth.Data == 0 && wasAlive)
		{
			TeamManager.Singleton.DetermineWinner();
            transform.Rotate(90, 0, 0);
		}
    }
	
	void OnDestroy()
	{
		// Both subscriptions to the static event are removed, so it no longer calls into this
		// destroyed object.
		if(GameUtil.IsClient())
		{
			ClientManager.TheTeamControllerEvent-=OnClientArmyTeamAssign;
			ClientManager.TheTeamControllerEvent-=UpdateFlagColor;
		}
		
	}
	
	public void ReadConfigParameter(ISpawner sp)
	{
	}
	
	public void OnGameResultProperty(NetProperty np)
	{
		GameResultProperty el = np as GameResultProperty;
		Debug.LogError(""+name + " " +(GameStatus)el.mResult.Data);
		TheTeam.TheGameStatus = (GameStatus)el.mResult.Data;
		GameUtil.TheGameStatus = TheTeam.TheGameStatus;
		Debug.LogError("GameUtil.TheGameStatus = " + GameUtil.TheGameStatus);
		EndSessionState state = EndSessionState.NULL;
		// Only Win and Lose set the result-sheet flag for the two known team keys and stop the
		// game. Any other status leaves state as NULL but still records the result for the menu.
		if(TheTeam.TheGameStatus== GameStatus.Win)
		{
			state= EndSessionState.WIN;
			if(TheTeam.TeamKey == TeamBaseEnum.EHoLDER)
				ClientResultSheet.team1_Win = true;
			if(TheTeam.TeamKey == TeamBaseEnum.ERuRi)
				ClientResultSheet.team2_Win = true;
			
			TeamManager.Singleton.GameStopped = true;
		}
		if(TheTeam.TheGameStatus== GameStatus.Lose)
		{
			state= EndSessionState.LOSE;
			if(TheTeam.TeamKey == TeamBaseEnum.EHoLDER)
				ClientResultSheet.team1_Win = false;
			if(TheTeam.TeamKey == TeamBaseEnum.ERuRi)
				ClientResultSheet.team2_Win = false;
			
			TeamManager.Singleton.GameStopped = true;
		}
		ClientResultSheet.ShowResultInMenu = true;
		ClientResultSheet.AddResult(TheTeam.TeamKey, TheTeam.GetArmys());
		
		// Only the client whose controlled team is this base's team shows the end screen.
		if(ClientManager.Singleton.TeamInControl == TheTeam)
		{
			EndSessionScreen.Singleton.ShowEndGame(state);
		}
	}
	
	internal void SetGameStatus(GameStatus gameStatus)
	{
		GameResultP.mResult.Data = (byte)gameStatus;
	}
}
