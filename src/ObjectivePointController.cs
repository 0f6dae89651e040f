/*
 * Tracks one objective point's availability and cooldown for its property configurator. On the
 * server, ServerSideUpdate counts cooldownTimer down once GoOnCooldown has set it, publishes it to
 * the property, and on expiry makes the point available or respawns one from its group. On
 * clients, ClientSideUpdate copies the replicated timer, registers with its group the first time
 * it runs, and reacts to availability changes by comparing against the value seen on the previous
 * call. Visual updates for a grouped point apply to every point in its group.
 */
using UnityEngine;

public class ObjectivePointController
{
	private CapturePointPropertyConfigurator _pConfig;
	public bool LatestKnownActive = true;

	public int CaptureValue;
	
	public float cooldownTimer = 0f;
	bool _lastActiveData = false;
	
	public float ColorStartTime = 0f;
	
	public ObjectivePointController(CapturePointPropertyConfigurator cfg)
	{
		_pConfig = cfg;
	}
	
	public void GoOnCooldown()
	{
		cooldownTimer = _pConfig.TheObjectivePointProperty.mCooldown.Data;
	}
	
	private bool _hasRegistered;
	public void ClientSideUpdate(NetProperty np)
	{
		ObjectivePointProperty opp = (np as ObjectivePointProperty);
		cooldownTimer = opp.mCooldownTimer.Data;

		int groupID = _pConfig.GetGroupID();

		// First update only: shows the minimap marker for the initial state and adds the point to
		// its group when the group id is nonzero.
		if(!_hasRegistered)
		{
			LatestKnownActive = _pConfig.Available;
			if(_pConfig.capturePointVisual != null)
				_pConfig.capturePointVisual.ShowMinimapRep(LatestKnownActive);

			if(groupID != 0)
			{
				CapturePointManager.Singleton.AddObjectiveToGroup(groupID, _pConfig);
			}


			_hasRegistered = true;
		}

		

		// Availability edges are only acted on while the game status is TIMER; _lastActiveData is
		// still updated below, so an edge outside TIMER is never replayed.
		if(GameUtil.TheGameStatus == GameStatus.TIMER)
		{
			if(!_pConfig.Available)
			{
				if(_lastActiveData)
				{
					Debug.Log("Client received capture!");
					LatestKnownActive = false;
					if(_pConfig.capturePointVisual != null)
					{
						// The captured team is stored one-based, so it is shifted to a zero-based
						// index here and in the bounds check below.
						_pConfig.capturePointVisual.OnCapturedCallback(opp.mLastCapturedTeam.Data-1);

						if(groupID != 0)
						{
							for(int i = 0; i < CapturePointManager.Singleton.GroupIDtoCapturePointMap[groupID].Count ; i ++)
							{
								CapturePointPropertyConfigurator jCPPC = CapturePointManager.Singleton.GroupIDtoCapturePointMap[groupID][i];
								jCPPC.TheObjectivePointController.LatestKnownActive = false;
								if(jCPPC.capturePointVisual != null)
								{
									jCPPC.capturePointVisual.Activate(false);
								}
							}
						}
						else
						{
							_pConfig.capturePointVisual.Activate(false);
						}

						if(_pConfig.IsVisibleInMap)
							_pConfig.capturePointVisual.ShowMinimapRep(false);
					}
					
					ColorStartTime = Time.time;

					int teamsCount = TeamManager.Singleton.Teams.Count;
					// Shakes the camera only for a bulk damage point taken by a valid team other
					// than the one this client controls.
					if(_pConfig.TheCapturePointType == CapturePointType.BULK_DAMAGE && opp.mLastCapturedTeam.Data-1 < teamsCount && opp.mLastCapturedTeam.Data -1 >= 0 && ClientManager.Singleton.TeamInControl != TeamManager.Singleton.Teams[opp.mLastCapturedTeam.Data-1])
					{
						TopDownCamera.Singleton.Shake();
					}
				}
				
			}else
			{
				if(!_lastActiveData)
				{
					LatestKnownActive = true;
					if(_pConfig.capturePointVisual != null)
					{
						_pConfig.capturePointVisual.Activate(true);
					}
					
					if(_pConfig.TheCapturePointType == CapturePointType.BULK_DAMAGE)
					{
						MessageCenter.Singleton.Log("A Crystal has spawned");
						AudioManager.Singleton.PlaySFX(IngameOnlySFX.Announcement_BulkDamagePoint_Spawned);
					}

					if(groupID != 0)
					{
						for(int i = 0; i < CapturePointManager.Singleton.GroupIDtoCapturePointMap[groupID].Count ; i ++)
						{
							CapturePointPropertyConfigurator jCPPC = CapturePointManager.Singleton.GroupIDtoCapturePointMap[groupID][i];
							jCPPC.TheObjectivePointController.LatestKnownActive = true;
							if(jCPPC.capturePointVisual != null)
							{
								jCPPC.capturePointVisual.Activate(true);
							}
						}
					}
				}
			}
			
		}
		
		_lastActiveData = _pConfig.Available;
	}
	
	public void ServerSideUpdate(ObjectivePointProperty opp)
	{
		//server
		if(cooldownTimer > 0)
		{
			cooldownTimer -= Time.deltaTime;
			// Expiry is handled on the single frame the timer crosses below zero; after that the
			// outer check fails until GoOnCooldown sets it again.
			if(cooldownTimer < 0)
			{
				int groupID = _pConfig.GetGroupID();

				if(groupID == 0)
					_pConfig.MakeAvailable();
				else
					CapturePointManager.Singleton.RespawnObjectiveFromGroup(groupID);
			}
		}
		// Published on every call, including when no cooldown is running.
		opp.mCooldownTimer.Data = cooldownTimer;
	}
}
