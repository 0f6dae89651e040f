/*
 * Draws a debug overlay with IMGUI for the server camera, toggled with F12. Its columns show log
 * controls and a team/army summary, camera target buttons for networked navigatable objects, actor
 * type selection with unit-scale editing, and optionally the selected army's cards. Selecting an
 * army in the summary feeds the card column. Clicking an entity switches this object from free
 * camera to orbit mode on that entity. Start begins in free-camera mode.
 */
using UnityEngine;
using uLink;


public class ServerCameraUI:UnityEngine.MonoBehaviour
{
	
		private Vector2 actorTypeScrollView = Vector2.zero;
		/// <summary>
		/// Text of the unit-scale box. Selecting an actor type refills it with that type's current
		/// scale.
		/// </summary>
		private string stringToEdit="1";
	
    	private bool DisplayUI;
    
    
	/// <summary>
	/// DisplayUI already starts false, so OptimizeMode only confirms the overlay is hidden at
	/// start.
	/// </summary>
	public void Start()
	{
		SetFreeCamera();
		if (Configuration.Singleton.OptimizeMode) {
			DisplayUI = false;
		}
	}
    
      public void Update()
   {
      	if (Input.GetKeyDown(KeyCode.F12))
		 {
			DisplayUI = !DisplayUI;
		 }
			 
		// Mirrors the overlay flag into the network statistics display. On non-PC platforms, that
		// display is forced on while an army is under control.
		uLinkStatisticsGUI.DisplayUI = DisplayUI;
		 
		 if(GameUtil.ThePlatForm != PlatFormTarget.PC && ClientManager.Singleton.ArmyInControl != null) {
				uLinkStatisticsGUI.DisplayUI = true;
		}
   }
      
	bool _displayCards=false;
	
	/// <summary>
	/// GameUtil.UpdateUI runs every GUI pass, even when the overlay is hidden. The columns sit at
	/// fixed x offsets 350, 560, 760 and 950, and the card column is drawn only after its toggle is
	/// clicked.
	/// </summary>
	public void OnGUI()
	{
		GameUtil.UpdateUI();
		
		
		if(DisplayUI)
		{
			
			GUILayout.BeginArea(new Rect(350, 5, 200, 500));
			GUILayout.BeginVertical();
			
			DrawTeamInfo();
			
			GUILayout.EndVertical();
			GUILayout.EndArea();
			
			
			
			GUILayout.BeginArea(new Rect(560, 5, 200, 500));
			GUILayout.BeginVertical();
			
			DrawTeamList();
			
			GUILayout.EndVertical();
			GUILayout.EndArea();
			
			GUILayout.BeginArea(new Rect(760, 5, 150, 500));
			GUILayout.BeginVertical();
			
			DrawActorTypeList();
			
			GUILayout.EndVertical();
			GUILayout.EndArea();
			
			
			
			if(_displayCards)
			{
				
				GUILayout.BeginArea(new Rect(950, 5, 200, 1900));
				GUILayout.BeginVertical();
				
				DrawCardList();
				
				GUILayout.EndVertical();
				GUILayout.EndArea();
			}
		}
	}
	
		private void DrawActorTypeList()
		{
			actorTypeScrollView = GUILayout.BeginScrollView(actorTypeScrollView);
		
			GUILayout.BeginVertical("Box");
			// The text area accepts at most 80 characters.
			stringToEdit=GUILayout.TextArea(stringToEdit, 80); 
			
			// Each click flips the AI flag and then calls SpawnAI with the new value.
			if(GUILayout.Button("EnableAI "+GameUtil.EnableAIFormation))
			{
				GameUtil.EnableAIFormation= !GameUtil.EnableAIFormation;
				
				ServerSlotManager.Singleton.SpawnAI();

			}
					
			if(GUILayout.Button("ApplyRatio"))
			{
				float value=1;
				// A value that parses is written into the current actor type's stat. The type,
				// cast to byte, and the scale are also written into the log properties. Text that
				// does not parse only logs an error.
				if(float.TryParse(stringToEdit, out value))
				{
					FormationUnitStat targetStat =FormationDataMB.Singleton.GetFormationStat(GameUtil.CurrentActorEnum);
					if(targetStat != null)
					{
						Debug.LogError("Apply scale "+value+" to "+GameUtil.CurrentActorEnum);
						targetStat.InGameUnitScale=value;
					
						SystemPropertyConfigurator.Singleton.LogP.mUnitType.Data=(byte)GameUtil.CurrentActorEnum;
						SystemPropertyConfigurator.Singleton.LogP.mUnitScale.Data=value;
					
					}
                
				}
				else
				{
					Debug.LogError("gigo");
				}
			}
			GUILayout.Label("Actor: "+StringUtil.ActorEnumToString(GameUtil.CurrentActorEnum));
    		// Shows one button per actor type from Peasant up to, but not including, Max.
    		for(ActorEnum index = ActorEnum.Peasant;index<ActorEnum.Max;index++)
			{
                if(GUILayout.Button(StringUtil.ActorEnumToString(index)))
				{
					Debug.Log("Select "+index);
					GameUtil.CurrentActorEnum=index;
					FormationUnitStat targetStat =FormationDataMB.Singleton.GetFormationStat(GameUtil.CurrentActorEnum);
					if(targetStat != null)
					{
						stringToEdit=targetStat.InGameUnitScale.ToString();
					}
				}	
			}
			GUILayout.EndVertical();
			GUILayout.EndScrollView();
		}
		
		/// <summary>
		/// Set only by the army buttons in DrawTeamInfo. The card toggle and the card list both
		/// depend on it.
		/// </summary>
		Army SelectedArmy;
	
		private void DrawCardList()
		{
			GUILayout.BeginVertical("Box");
			GUILayout.Label("UIList");
			GUILayout.Label("Click to Use");
			
			if(SelectedArmy != null)
			{
				CardHandAgent cha=SelectedArmy.TheCardHandAgent;
				for(int i=0;i<cha.AllMyCards.Count;i++)
				{
					CardInstanceProperty card= cha.AllMyCards[i];
					
					// Each card button shows its index, id and status. A click sends a UseCardCmd
					// carrying only the card index to the server.
					if(GUILayout.Button(card.mIndex.Data+" "+card.mCardId.Data+" "+(CardStatus)card.mCardStatus.Data))
					{
						Debug.Log("Tobe handled. Using card "+card.mIndex.Data+" "+card.mCardId.Data);
						
						UseCardCmd ucc= new UseCardCmd();
						
						ucc.mIndex.Data=card.mIndex.Data;
						
						ClientManager.Singleton.SendToServer(ucc);
					}		
				}
			}
			else
			{
				GUILayout.Label("please select an army");
			}
			GUILayout.EndVertical();
		}
		
		private  void SetFreeCamera()
		{
			
			if(this.GetComponent(typeof(MouseOrbitCS)) != null)
				((MouseOrbitCS)this.gameObject.GetComponent(typeof(MouseOrbitCS))).enabled = false;
			if(this.GetComponent(typeof(FreeCamera))!=null)
			     ((FreeCamera)this.gameObject.GetComponent(typeof(FreeCamera))).enabled = true;		
		}
	
		/// <summary>
		/// Unlike SetFreeCamera, this assumes both camera components exist. The target is looked up
		/// by net id and assigned through the MouseOrbitCS.Singleton instance.
		/// </summary>
		private  void SetThirdPersonCamera(int formationID)
		{
			((MouseOrbitCS)this.gameObject.GetComponent(typeof(MouseOrbitCS))).enabled = true;
			((FreeCamera)this.gameObject.GetComponent(typeof(FreeCamera))).enabled = false;	
			
			Debug.Log(("4 Switching to Formation " + formationID));
			GameObject target = NetEntitySystem.Singleton.GetNetEntityGameObject(formationID);
	
			MouseOrbitCS.Singleton.Target=target;
		}
		
		private void DrawTeamInfo()
		{
			GUILayout.BeginVertical("Box");
			
			if(SystemPropertyConfigurator.Singleton != null  && SystemPropertyConfigurator.Singleton.LogP != null)
			{
			
				// A nonzero mEnableLog counts as logging on. EndGameNow is offered only in that
				// state.
				bool state=(SystemPropertyConfigurator.Singleton.LogP.mEnableLog.Data ==0)?false:true;
			
				if(state)
				{		
					if(GUILayout.Button("StopLogOnClient"))
					{
						SystemPropertyConfigurator.Singleton.LogP.mEnableLog.Data=0;
					}
					
					if(GUILayout.Button("EndGameNow"))
					{
						TeamManager.Singleton.DetermineWinner();
					}
				}
				else
				{
					if(GUILayout.Button("ActiveLogOnClient"))
					{
						SystemPropertyConfigurator.Singleton.LogP.mEnableLog.Data=1;
					}	
				}
			}
			
			if(SelectedArmy!=null)
			{
			if(GUILayout.Button("ToggleCard for army "+SelectedArmy.ArmyNetId))
			{
				_displayCards=!_displayCards;
			}
			}
			else
			{
				// Without a selected army, the toggle is drawn but its click is ignored.
				GUILayout.Button("ToggleCard for army ?");
			}
			GUILayout.Label("Team Summary ");
			for(int index=0;index<TeamManager.Singleton.Teams.Count;index++)
			{
				Team team=TeamManager.Singleton.Teams[index];
				
				GUILayout.Label("Team "+team.TeamNetId+"  "+team.TheGameStatus);
				for(int j=0; j<team.GetArmys().Count;j++)
				{
					Army army=team.GetArmys()[j];
					
					if(GUILayout.Button("-Army "+army.ArmyNetId+" * "+army.CommanderName))
					{
						SelectedArmy=army;
					}
					
					string units="--Troops: ";
					
					for(int k=0; k<army.Formations.Count;k++)
					{
						Formation formation=army.Formations[k];
						
						units+=formation.NetId.ToString()+" ";
					}
					
					GUILayout.Label(units);
				}

				
			}
			GUILayout.EndVertical();
		}
		

		
		private void DrawTeamList()
		{
			
			GUILayout.BeginVertical("Box");
			
			GUILayout.Label("Camera Target");
			if(GUILayout.Button("FreeCamera"))
			{
				SetFreeCamera();
			}
			
			
			for(int index=0;index< NetEntitySystem.Singleton.NetList.Count;index++)
			{
				NetObjectInfo info= NetEntitySystem.Singleton.NetList[index];
				
				DrawNetEntity(info.TheInfo.NetId,info.TheObject);
			}	
			
			GUILayout.EndVertical();
			
		}
		
		/// <summary>
		/// Only objects with an INavigatable component get a button. Configured formations also
		/// show their actor type in the label.
		/// </summary>
		private void DrawNetEntity(int netid, GameObject go)
		{
			Component navigatable=go.GetComponent(typeof(INavigatable));
			if(navigatable != null)
			{
				string name=go.name;
				FormationPropertyConfigurator formationConfig=FormationConfiguratorManager.Singleton.GetConfigurator(go);
				if(formationConfig != null)
				{
					name+=" "+StringUtil.ActorEnumToString(formationConfig.TheActorType);
				}
				
				if(GUILayout.Button(name))
				{
					SetThirdPersonCamera(netid);
				}
			}
		}
		
}
