/*
 * Debug panel and camera switcher for the local player, reached through the static Singleton. Each
 * camera switch enables one of the FreeCamera, MouseOrbitCS and TopDownCamera components on this
 * object and looks the chosen net id up in NetEntitySystem. It then pushes the selection into
 * ClientManager.FormationInControl, MessageCenter and GridManager's tile selector. The Draw and
 * Show methods are immediate-mode GUILayout code that read the controlled army and team from
 * ClientManager on every call, and their buttons turn clicks into spawn, card and mulligan
 * requests. _targetDescription carries the last camera target from the switch methods to the team
 * list.
 */
using UnityEngine;

public class ClientCameraUI : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake, so it is reachable only after this component has woken; if several instances
	/// exist, the last one to wake wins.
	/// </summary>
	public static ClientCameraUI Singleton = null;

	//Number style.
	private GUIStyle _sizeNameStyle = null;
	private GUIStyle _sizeCostStyle = null;

	/// <summary>
	/// Flipped by ToggleSelection from the tooltip button in the team list.
	/// </summary>
	private bool _displaySelection = false;

	public bool MapMode;
	/// <summary>
	/// Initialization
	/// </summary>
	public void Start()
	{
		// Start runs after every Awake, so play always begins in free-camera mode with no
		// formation selected.
		SetFreeCamera();
	}

	public void Awake()
	{
		Singleton = this;
	}

	//What happens when you're displaying
	//Debug text on screen.
	public void Update()
	{
		// F12 flips the shared debug flag and mirrors it onto the uLink statistics overlay.
		if (Input.GetKeyDown(KeyCode.F12))
		{
			GameUtil.DisplayDebugUI = !GameUtil.DisplayDebugUI;
		    uLinkStatisticsGUI.DisplayUI = GameUtil.DisplayDebugUI;
        }

		// On every platform other than Win32, the overlay is forced back on each frame once an
		// army is controlled, so F12 can hide it only on Win32 or before an army exists.
		if (GameUtil.ThePlatForm != PlatFormTarget.Win32 && ClientManager.Singleton.ArmyInControl != null)
		    uLinkStatisticsGUI.DisplayUI = true;
	}

	// The panels are drawn only while F12's debug flag is set; the selection is drawn once the
	// tooltip button turns it on.
	public void OnGUI()
	{
		GameUtil.UpdateUI();

		if (GameUtil.DisplayDebugUI)
		{
			GUILayout.BeginArea(new Rect(5, 5, 200, 500));
			GUILayout.BeginVertical();

			ShowPlayerName();
			ShowSizeCost();
			DrawSkillList();

			GUILayout.EndVertical();
			GUILayout.EndArea();

			GUILayout.BeginArea(new Rect(210, 5, 200, 500));
			GUILayout.BeginVertical();

			DrawTeamList();
			if (_displaySelection)
				DrawSelection();

			GUILayout.EndVertical();
			GUILayout.EndArea();

			GUILayout.BeginArea(new Rect(415, 5, 150, 500));
			actorTypeScroll = GUILayout.BeginScrollView(actorTypeScroll);

			DrawActorTypeList();

			GUILayout.EndScrollView();
			GUILayout.EndArea();

			GUILayout.BeginArea(new Rect(570, 5, 200, 1900));
			GUILayout.BeginVertical();

			DrawCardList();

			GUILayout.EndVertical();
			GUILayout.EndArea();
		}
	}

	private void ShowPlayerName()
	{
		Army army = ClientManager.Singleton.ArmyInControl;
		
		if (army == null)
			return;

		// The style is built once, on the first call that has an army, because GUI.skin can only
		// be read during a GUI pass.
		if (_sizeNameStyle == null)
		{
			_sizeNameStyle = new GUIStyle(GUI.skin.label);
			_sizeNameStyle.fontSize = 12;
			_sizeNameStyle.normal.textColor = Color.white;
			_sizeNameStyle.fontStyle = FontStyle.Bold;
		}

		GUILayout.Label(army.CommanderName, _sizeNameStyle);
	}

	private void ShowSizeCost()
	{
		Army army = ClientManager.Singleton.ArmyInControl;

		if (army == null)
			return;

		if (_sizeCostStyle == null)
		{
			_sizeCostStyle = new GUIStyle(GUI.skin.label);
			_sizeCostStyle.fontSize = 24;
			_sizeCostStyle.normal.textColor = Color.blue;
			_sizeCostStyle.fontStyle = FontStyle.Bold;
		}

		// CurrentMana is shown as stored while MaxMana is divided by 100, so a MaxMana of 1000 is
		// shown as 10.
		GUILayout.Label(army.CurrentMana + "/" + (army.MaxMana/100f), _sizeCostStyle);
	}


	private Vector2 actorTypeScroll =  Vector2.zero;
	private void DrawActorTypeList()
	{
		GUILayout.BeginVertical("Box");

		GUILayout.Label("Actor: " + StringUtil.ActorEnumToString(GameUtil.CurrentActorEnum));
		
		// Walks every enum value from Unit_Infantry_Archer up to, but not including, Max, so an
		// actor type gets a button only if it is declared inside that range.
		for (int n = (int)ActorEnum.Unit_Infantry_Archer; n < (int)ActorEnum.Max; n ++)
		{
			ActorEnum actorEnum = (ActorEnum)n;
			if (GUILayout.Button(StringUtil.ActorEnumToString(actorEnum)))
			{
				Debug.Log("Select " + actorEnum);
				GameUtil.CurrentActorEnum = actorEnum;
			}
		}
		
		GUILayout.EndVertical();
	}

	private void DrawSelection()
	{
		GUILayout.BeginVertical("Box");
		
		Army army = ClientManager.Singleton.ArmyInControl;
		if (army != null)
		{
			GUILayout.Label("ArmyInControl " + army.ArmyNetId);
		}
		
		Formation formation = ClientManager.Singleton.FormationInControl;
		if (formation != null)
		{
			GUILayout.Label("Formation " + formation.NetId);
			GUILayout.Label(formation.GetToolTip());
		}
		
		GUILayout.EndVertical();
	}

	private void DrawCardList()
	{
		GUILayout.BeginVertical("Box");
		GUILayout.Label("UIList");
		GUILayout.Label("Click to Use");
		Army army = ClientManager.Singleton.ArmyInControl;
		if (army != null)
		{
			CardHandAgent cardHand = army.TheCardHandAgent;
			for(int index =0; index < cardHand.AllMyCards.Count; index ++)
			{
				CardInstanceProperty card = cardHand.AllMyCards[index];
				// The label shows slot index, card id and status; the status byte is cast back to
				// CardStatus so its name is printed instead of a number.
				if(GUILayout.Button(card.mIndex.Data.ToString() + " " + card.mCardId.Data.ToString() + " " + (CardStatus)card.mCardStatus.Data))
				{
					// The army net id is narrowed to short to fit mArmyId, and only the card's
					// slot index is sent, not its card id.
					Debug.Log("Tobe handled. Using card " + card.mIndex.Data.ToString() + " " + card.mCardId.Data.ToString());
					//send to server
					PutCardInHandCmd cmd = new PutCardInHandCmd();
					cmd.mArmyId.Data = (short)cardHand.ArmyNetId;
					cmd.mIndex.Data = card.mIndex.Data;
					ClientManager.Singleton.SendToServer(cmd);
				}
			}
		}
		GUILayout.EndVertical();
	}

	private string _targetDescription = string.Empty;
	/// <summary>
	/// Enables FreeCamera and clears the selection; the team list then shows FreeCam as the target.
	/// </summary>
	public void SetFreeCamera()
	{
		bool enable = true;
		((FreeCamera)this.GetComponent(typeof(FreeCamera))).enabled = enable;

		//A formation may be selected and when exiting detail mode to map mode, always set it to null
		ClientManager.Singleton.FormationInControl = null;
		_targetDescription = "FreeCam";
	}

	/// <summary>
	/// Turns the orbit camera on and the free and top-down cameras off before the lookup, so an
	/// unknown net id still leaves the orbit camera active with its old target. A formation id
	/// becomes the controlled formation and is announced to MessageCenter. Any other entity, such
	/// as a team base, clears the selection and places the tile selector on that object.
	/// </summary>
	public void SetThirdPersonCamera(int netid)
	{
		bool enable = true;

		//The camera system is already set, and it can only be turned left and right, and has 
		//a fixed position offset
		MouseOrbitCS mouseCam = this.GetComponent(typeof(MouseOrbitCS)) as MouseOrbitCS;
		mouseCam.enabled = enable;
		
		FreeCamera freeCam = this.GetComponent(typeof(FreeCamera)) as FreeCamera;
		freeCam.enabled = !enable;

		TopDownCamera topDown = this.GetComponent(typeof(TopDownCamera)) as TopDownCamera;
		topDown.enabled = !enable;

		//Select the target as parent
		NetObjectInfo netInfo = NetEntitySystem.Singleton.GetNetEntityInfo(netid);
		if (netInfo == null)
			return;

		MouseOrbitCS.Singleton.Target = netInfo.TheObject;

		FormationPropertyConfigurator configurator = netInfo.TheConfigurator as FormationPropertyConfigurator;

		if (configurator != null)
		{
			GameUtil.Log3Green("1 Switching to Formation " + netid);

			ClientManager.Singleton.FormationInControl = configurator.TheFormation;
			MessageCenter.Singleton.OnSelectFormation(configurator.TheFormation);

			_targetDescription = netid.ToString();

			// With no selected target, the tile selector jumps to the formation's target position
			// and stops following; otherwise it follows the selected target's object.
			if (GridManager.Singleton.TileSelector != null)
			{
				if (configurator.TheFormationControl.SelectedTarget == null)
				{
					GridManager.Singleton.TileSelector.transform.position = configurator.TheFormationControl.targetPos;
					GridManager.Singleton.FollowTarget = null;
				}
				else
				{							
					GridManager.Singleton.FollowTarget = configurator.TheFormationControl.SelectedTarget.gameObject;
				}
			}
		}
		else
		{
			_targetDescription = "Base " + netid;
			GameUtil.Log3Green("2 Switching to " + _targetDescription);
			ClientManager.Singleton.FormationInControl = null;
			MessageCenter.Singleton.OnSelectFormation(null);
			if (GridManager.Singleton.TileSelector != null)
			{
				GridManager.Singleton.FollowTarget = null;
				GridManager.Singleton.TileSelector.transform.position = netInfo.TheObject.transform.position;
			}
		}
	}

	/// <summary>
	/// Switches cameras like SetThirdPersonCamera but enables TopDownCamera and sets no orbit
	/// target. For a formation, it neither calls MessageCenter.OnSelectFormation nor moves the tile
	/// selector; it only changes what the selector follows.
	/// </summary>
	public void SetTopDownCamera(int netid)
	{
		//The camera system is already set, and it can only be turned left and right, and has 
		//a fixed position offset
		TopDownCamera topDown = this.GetComponent(typeof(TopDownCamera)) as TopDownCamera;
		topDown.enabled = true;

		FreeCamera freeCam = this.GetComponent(typeof(FreeCamera)) as FreeCamera;
		freeCam.enabled = false;

		MouseOrbitCS mouseCam = this.GetComponent(typeof(MouseOrbitCS)) as MouseOrbitCS;
		mouseCam.enabled = false;
		
		//Select the target as parent
		NetObjectInfo netInfo = NetEntitySystem.Singleton.GetNetEntityInfo(netid);
		if (netInfo == null)
			return;

		FormationPropertyConfigurator configurator = netInfo.TheConfigurator as FormationPropertyConfigurator;

		if (configurator != null)
		{
			GameUtil.Log1Red("3 Switching to Formation " + netid);

			ClientManager.Singleton.FormationInControl = configurator.TheFormation;
			_targetDescription = netid.ToString();

			if (GridManager.Singleton.TileSelector != null)
			{
				if (configurator.TheFormationControl.SelectedTarget == null)
				{
					GridManager.Singleton.FollowTarget = null;
				}
				else
				{							
					GridManager.Singleton.FollowTarget = configurator.TheFormationControl.SelectedTarget.gameObject;
				}
			}
		}
		else
		{
			_targetDescription = "Base " + netid;
			ClientManager.Singleton.FormationInControl = null;
			MessageCenter.Singleton.OnSelectFormation(null);
			if (GridManager.Singleton.TileSelector != null)
			{
				GridManager.Singleton.FollowTarget = null;
				GridManager.Singleton.TileSelector.transform.position = netInfo.TheObject.transform.position;
			}
		}
	}

	/// <summary>
	/// Summary panel with a spawn button and the controlled army's mana in the same form as
	/// ShowSizeCost. It lists every team with its game status and armies, plus each army's
	/// formation net ids, and a Y marks the controlled team and army.
	/// </summary>
	private void DrawSkillList()
	{
		GUILayout.BeginVertical("Box");

		if(GUILayout.Button("SpawnFormation"))
		{
			ClientManager.Singleton.SpawnFormation();
		}

		GUILayout.Label("Team Summary ");
		
		Army army = ClientManager.Singleton.ArmyInControl;
		if (army != null)
		{
			GUILayout.Label("My Mana " + army.CurrentMana + "/" + (army.MaxMana / 100f));
		}

		Team teamInControl = ClientManager.Singleton.TeamInControl;
		Army armyInControl = ClientManager.Singleton.ArmyInControl;
		for (int n = 0; n < TeamManager.Singleton.Teams.Count; n ++)
		{
			Team team = TeamManager.Singleton.Teams[n];
			if (team == teamInControl) {
				GUILayout.Label("Team " + team.TeamNetId + " Y  " + team.TheGameStatus);
			}
			else
				GUILayout.Label("Team " + team.TeamNetId + "  " + team.TheGameStatus);

			for (int k = 0; k < team.GetArmys().Count; k ++)
			{
				Army armyIter = team.GetArmys()[k];
				if (armyIter == armyInControl)
					GUILayout.Label("-Army " + armyIter.ArmyNetId + " of \"" + armyIter.CommanderName + "\" +  Y");
				else
					GUILayout.Label("-Army " + armyIter.ArmyNetId + " of \"" + armyIter.CommanderName + "\"");

				string formations = "--Troops: ";
				for (int i = 0; i < armyIter.Formations.Count; i ++)
				{
					formations += armyIter.Formations[i].NetId.ToString() + " ";
				}

				GUILayout.Label(formations);
			}
		}
		
		// Mulligan controls appear only once an army is controlled; the button asks the card hand
		// agent to mulligan every card.
		if (armyInControl != null) {

			string description = armyInControl.TheCardHandAgent.GetMulliganDescription();
			GUILayout.Label(description);

			if (GUILayout.Button ("Mulligan All Cards"))
			{
				armyInControl.TheCardHandAgent.RequestToMulliganCard();
			}
		}

		GUILayout.EndVertical();
	}
	
	/// <summary>
	/// Selection panel with the tooltip toggle, the current camera target, a free-camera button,
	/// one button per living formation of the controlled army, and one for its team base.
	/// </summary>
	private void DrawTeamList()
	{
		GUILayout.BeginVertical("Box");

		if (GUILayout.Button("ToggleFormationTooltip"))
		{
			ToggleSelection();
		}

		GUILayout.Label("Target: " + _targetDescription);
		if (GUILayout.Button("FreeCamera"))
		{
			SetFreeCamera();
			((MouseOrbitCS)this.GetComponent(typeof(MouseOrbitCS))).enabled = false;
			((TopDownCamera)this.GetComponent(typeof(TopDownCamera))).enabled = false;
		}

		//Players
		Army army = ClientManager.Singleton.ArmyInControl;
		if (army != null)
		{
			for (int i = 0; i < army.Formations.Count; i ++)
			{
				Formation formation = army.Formations[i];
				string Y = string.Empty;
				if (ClientManager.Singleton.FormationInControl == formation)
				{
					Y = " Y" ;
				}

				ActorEnum actorEnum = formation.TheActorType;

				// Dead formations get no button, so they cannot be selected from here.
				if (!formation.IsDead)
				{
					if (GUILayout.Button(Y + formation.NetId.ToString() + " " + actorEnum))
					{
						ClientManager.Singleton.FormationInControl = formation;
						// FormationInControl is set before switching, and the switch method sets
						// it again from the net entity lookup; TopDownCamera.UseTopDown chooses
						// the camera mode.
						if (TopDownCamera.UseTopDown)
						{
							SetTopDownCamera(formation.NetId);
						}
						else
						{
							SetThirdPersonCamera(formation.NetId);
						}
					}
				}
			}

			Team team = army.TheTeam;
			//Base
			if (GUILayout.Button("Base " + team.TeamNetId))
			{
				// The base is looked up by the team's net id; because its configurator is not a
				// formation one, the switch methods treat it as a base.
				if (TopDownCamera.UseTopDown)
				{
					SetTopDownCamera(team.TeamNetId);
				}
				else
				{
					SetThirdPersonCamera(team.TeamNetId);
				}
			}
		}

		GUILayout.EndVertical();
	}

	private void ToggleSelection()
	{
		_displaySelection = !_displaySelection;
	}
}
