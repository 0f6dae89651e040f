using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scheduled objective start; ordering uses StartTime only, so ties keep no defined order under
/// List.Sort.
/// </summary>
public class CapturePointScheduler: System.IComparable<CapturePointScheduler> {
	public float StartTime;
	public int GroupID;
	public CapturePointPropertyConfigurator CPConfig;
	
	public CapturePointScheduler(float startTime, int groupID, CapturePointPropertyConfigurator cpConfig)
	{
		StartTime = startTime;
		GroupID = groupID;
		CPConfig = cpConfig;
	}
	public int CompareTo(CapturePointScheduler other)
	{
		if(StartTime > other.StartTime)
		{
			return 1;
		}
		else if (StartTime < other.StartTime)
		{
			return -1;
		}
		return 0;
	}
}

/// <summary>
/// Capture point manager.
/// </summary>
public class CapturePointManager : MonoBehaviour {

	public static CapturePointManager Singleton;
	public Dictionary<int, List<CapturePointPropertyConfigurator>> GroupIDtoCapturePointMap { get; set; }
	public List<CapturePointScheduler> CPScheduler { get; set; }
	
	private float _nextTickTime;
	
	public float TimePerComputationTick = 10f;
	
	public int Team1Points = 0; // maintain the counter for team 1 and team 2
	public int Team2Points = 0;

	float _smallestStartTime =0;
	
	void Awake () {
		Singleton = this;
		_nextTickTime = 0;
		TimePerComputationTick = 10f;
		GroupIDtoCapturePointMap = new Dictionary<int, List<CapturePointPropertyConfigurator>>();
		CPScheduler = new List<CapturePointScheduler>();
		_smallestStartTime = 0;
	}
	// Update is called once per frame
	void Update () {
		// Disables itself on clients, but only after this frame's body has run.
		if(GameUtil.IsClient()){
			enabled = false;
		}
		
		//Play ends.
		if (GameUtil.TheGameStatus != GameStatus.PLAYING) return;
		
		//Starting objective schedule
		StartCapturePoints();
		
		//Computing damage on team base, with interval on TimePerComputationTick
		if (Team1Points == Team2Points) {
			// While points are level no damage is due; the first tick comes a full
			// TimePerComputationTick after a lead appears.
			_nextTickTime = float.PositiveInfinity;
		}
		else if (_nextTickTime == float.PositiveInfinity) {
			_nextTickTime = Time.time + TimePerComputationTick;
		}
		else if (_nextTickTime <= Time.time) {
			if (Team1Points > Team2Points) {
				// Damage equals the point lead, e.g. 3 against 1 deals 2 to the trailing base each
				// tick.
				TeamManager.Singleton.DeductHealth(TeamBaseEnum.Team2, GetDamageFromPoints(), TeamHealthDeductEnum.ByPeriodCapturePoint);
			}
			else if (Team2Points > Team1Points) {
				TeamManager.Singleton.DeductHealth(TeamBaseEnum.Team1, GetDamageFromPoints(), TeamHealthDeductEnum.ByPeriodCapturePoint);
			}
			
			_nextTickTime = Time.time + TimePerComputationTick;
		}
	}
	
	void StartCapturePoints()
	{
		//if there are objectives scheduled:
		if(CPScheduler.Count > 0)
		{
			// A 0 value means not yet sorted, so the list is sorted once; entries added later are
			// not re-sorted.
			if(_smallestStartTime == 0)
			{
				//Sorted based on start time:
				CPScheduler.Sort();
				//looking up the smallest start time from the sorted list:
				_smallestStartTime = CPScheduler[0].StartTime;
				
			}
			//elapsed time of the current game, taken from the remaining time on a 900 second clock
			int t = 900 - SystemPropertyConfigurator.Singleton.GetGameTime();
			//if the elapsed time of the current game is greater than the smallestStartTime
			while(_smallestStartTime <= t)
			{
				//if GroupID = 0 
				if(CPScheduler[0].GroupID == 0)
				{
					//obtain the captureconfig of the first objective in the scheduler and making the capturepoint available.
					CPScheduler[0].CPConfig.MakeAvailable();
				}
				else
				{
					//Otherwise... choosing a random objective from the group
					RespawnObjectiveFromGroup(CPScheduler[0].GroupID);
				}
				//removing the objective from the CPScheduler
				CPScheduler.RemoveAt(0);
				//Reading the smallestStartTime from the CPScheduler again if there are more objectives in the CPScheduler
				if(CPScheduler.Count > 0)
				{
					// The while loop starts every objective whose time has passed in one frame, so
					// a late start fires several at once.
					_smallestStartTime = CPScheduler[0].StartTime;
				}
				else
				{
					_smallestStartTime = 0;
					break;
				}
			}
		}
		
	}
	
	int GetDamageFromPoints() {
		return Mathf.Abs(Team1Points - Team2Points);
	}
	
	/// <summary>
	/// For objectives that are within the same group, they will switch on and off during respawn.
	/// For objectives that are not within any groups, they waill start when the match starts, and won't respawn.
	/// </summary>
	/// <param name="GroupID">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <param name="ObjectiveConfig">
	/// A <see cref="CapturePointPropertyConfigurator"/>
	/// </param>
	public void AddObjectiveToGroup(int GroupID,  CapturePointPropertyConfigurator ObjectiveConfig)
	{
		//keeping all the obejctive configs from the same group in the same list. i.e. same obejctive configs are grouped by their respawn groups.
		if(GroupIDtoCapturePointMap.ContainsKey(GroupID))
		{
			GroupIDtoCapturePointMap[GroupID].Add(ObjectiveConfig);
		}
		else
		{
			List<CapturePointPropertyConfigurator> list = new List<CapturePointPropertyConfigurator>();
			
			list.Add(ObjectiveConfig);
			GroupIDtoCapturePointMap.Add(GroupID, list);
		}
	}

	/// <summary>
	/// Respawns an objective from the same group.
	/// </summary>
	/// <param name="GroupID">
	/// A <see cref="System.Int32"/>
	/// </param>
	public void RespawnObjectiveFromGroup(int GroupID)
	{
		//chooses a random config to make it available from the list of configs for the group
		if(GroupIDtoCapturePointMap.ContainsKey(GroupID))
		{
			int idx = UnityEngine.Random.Range(0, GroupIDtoCapturePointMap[GroupID].Count);
			//calls MakeAvailable function to the capturepoint of the chosen config
			GroupIDtoCapturePointMap[GroupID][idx].MakeAvailable();
		}
		else
		{
			Debug.LogError("CapturePointManager::RespawnObjectiveFromGroup fails to register " + GroupID);
		}
	}
	
	public void NotifyPointCapturedByTeam(Team team) {
		// Only team net ids 1 and 2 are counted; others are ignored.
		if (team.TeamNetId == (int)TeamBaseEnum.Team1) Team1Points++;
		else if (team.TeamNetId == (int)TeamBaseEnum.Team2) Team2Points++;
	}
	
	public void NotifyPointLostByTeam(byte teamID) {
		if (teamID == (int)TeamBaseEnum.Team1) Team1Points--;
		else if (teamID == (int)TeamBaseEnum.Team2) Team2Points--;
	}
	
	/// <summary>
	/// Registers the objective start.
	/// </summary>
	/// <param name="startTime">the time for the objective to respawn.</param>
	/// <param name="cpConfig">config for the objective to start</param>
	public void RegisterObjectiveStart(float startTime, CapturePointPropertyConfigurator cpConfig)
	{
		//obtain the respawn group of the given objective from the configurator
		byte groupID = cpConfig.TheObjectivePointProperty.mGroupID.Data;
		//if the objective is not within any groups:
		if(groupID == 0)
		{
			//add the objective to the capturepoint scheduler
			CPScheduler.Add(new CapturePointScheduler(startTime, 0, cpConfig));
		}
		else
		{
			//register the objectives in the same group for the group respawn.
			AddObjectiveToGroup(groupID, cpConfig);
			// A group has one scheduler entry, which keeps the earliest start time registered for
			// that group.
			bool exist = false;
			for(int i = 0; i < CPScheduler.Count; i++)
			{
				if(CPScheduler[i].GroupID == groupID)
				{
					exist = true;
					if(startTime < CPScheduler[i].StartTime)
					{
						CPScheduler[i].StartTime = startTime;
						
					}
				}
			}
			if(!exist)
			{
				CPScheduler.Add(new CapturePointScheduler(startTime, groupID, cpConfig));
			}
		}
	}
	
}
