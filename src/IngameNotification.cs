/*
 * Turns combat events into player alerts. When a friendly formation is hit, it checks the
 * victim's position against the active events. If none is within 50 units, it takes an event
 * from a fixed pool of ten, logs a message, drops a map alert icon and asks for a controller
 * vibration. Each active event returns itself to the pool through RemoveEvent ten seconds after
 * creation. The jump command walks the tile selector through active event positions, newest first.
 * Capture point contests only place an icon.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class IngameNotification : MonoBehaviour
{
	#region DAL definitions.
	private delegate void EventEndCallback(NotificationEventObject neo);
	#endregion
	
	#region public properties
	private static IngameNotification _instance;
	public static IngameNotification Singleton
	{
		get { return _instance;}
	}
	#endregion
	
	#region private variables
	/// <summary>
	/// Caps both the pool and the active list; with ten events active CreateEvent fails and no
	/// alert is raised.
	/// </summary>
	private const int MaxNotificationQueue = 10;
	private List<NotificationEventObject> eventList = new List<NotificationEventObject>(MaxNotificationQueue);
	private List<NotificationEventObject> pooledEvents = new List<NotificationEventObject>(MaxNotificationQueue);
	/// <summary>
	/// A distance in world units; InRange compares squared distances against 50*50 = 2500.
	/// </summary>
	private const float CollisionCheckSize = 50.0f;
	
	/// <summary>
	/// How many events the jump command has already visited, counted back from the newest; it is
	/// reset to 0 whenever a new event is created.
	/// </summary>
	private int _eventJumpCounter=0;
	#endregion
	
	#region private objects
	GameObject _alertIconPrefab;
	#endregion

	public void VibrateController(int controllerID, float duration = 0.4f)
	{
		StartCoroutine(VibrateTest(controllerID, duration));
	}

	System.Collections.IEnumerator VibrateTest(int id, float duration)
	{
		yield return null;
	}
	
	private class NotificationEventObject
	{
		float eventStartTime = 0;
		public Vector3 eventLocation;
		EventEndCallback endCallback;
		
		public NotificationEventObject(EventEndCallback callback)
		{
			endCallback = callback;
		}
		
		public void Init(Vector3 loc)
		{
			eventStartTime = Time.time;
			eventLocation = loc;
		}
		
		public bool InRange(Vector3 pos)
		{
			bool inRange = false;
			
			// The comparison is strictly less than. An event at (0,0,0) and a position at
			// (30,0,40) are exactly 50 apart; 2500 is not below 2500, so they count as out of
			// range.
			if((eventLocation-pos).sqrMagnitude < (CollisionCheckSize*CollisionCheckSize))
				inRange = true;
			
			return inRange;
		}
		
		public void Update()
		{
			// Ten seconds after Init, the callback (RemoveEvent) moves this object from the active
			// list back to the pool.
			if(Time.time-eventStartTime >= 10.0f)
			{
				//Force removing all events in this event
				if(endCallback != null)
					endCallback(this);
			}
		}
	}
	
	Transform TheSelector
	{
		get {
			if(GridManager.Singleton == null) {
				Debug.LogError("GridManager.Singleton");
				return null;
			}
			return GridManager.Singleton.TileSelector;
		}
	}

	#region UnityMethods
	private void Awake()
	{
		_instance = this;
		
		for(int i = 0;i < MaxNotificationQueue;i++)
		{
			// Every pooled object is built with RemoveEvent as its end callback, so expiry always
			// returns it to this pool.
			pooledEvents.Add(new NotificationEventObject(RemoveEvent));
		}
	}
	
	private void Start()
	{
		Debug.Log("Ingame: " + eventList.Count + " pool: " + pooledEvents.Count);
		
		string loadPath = "ClientSide/UI/Icons/MiniMapAlertIcon";
		_alertIconPrefab = Resources.Load<GameObject>(loadPath);
	}
	
	private void Update()
	{
		if(CommandManager.Singleton.GetCommandDown("JumpToEventCommand", false)  && eventList.Count>0 && _eventJumpCounter<eventList.Count)
		{
			// The index is Count-counter-1. With three events and counters 0, 1 and 2, it jumps to
			// entries 2, 1 and 0, newest to oldest. Once the counter reaches Count, further
			// presses do nothing until a new event resets it.
			JumpToEventPos(eventList[eventList.Count-_eventJumpCounter-1]);
			_eventJumpCounter++;
		}
		
		for(int i = 0;i < eventList.Count; i++)
		{
			eventList[i].Update();
		}
	}
	#endregion

	private bool IsNotCloseToExistingEvent(Vector3 nEventPos)
	{
		bool closeToExistingEvent = false;
		
		for(int evListIndx = 0; evListIndx < MaxNotificationQueue;evListIndx++)
		{
		}
		
		return closeToExistingEvent;
	}
	
	private bool CreateEvent(Vector3 pos)
	{
		bool successfulCreatedEvent = false;
		
		if(pooledEvents.Count>0)
		{
			// Takes the first pooled object and appends it to the active list, so eventList stays
			// ordered oldest to newest, which the jump order relies on.
			NotificationEventObject newEvent = pooledEvents[0];
			
			pooledEvents.Remove(newEvent);
			
			newEvent.Init(pos);
			
			eventList.Add(newEvent);
			
			Debug.Log("CreateEvnet");
			
			successfulCreatedEvent = true;
			_eventJumpCounter=0;
		}
		return successfulCreatedEvent;
	}
	
	private void RemoveEvent(NotificationEventObject neo)
	{
		pooledEvents.Add(neo);
		
		eventList.Remove(neo);
	}
	
	public void NotifyFormationAttacked(FormationPropertyConfigurator atker, FormationPropertyConfigurator victim)
	{
		if(victim.SameTeamInClient)
		{
			bool haveExisting = false;
			
			for(int i = 0;i<eventList.Count;i++)
			{
				// Compares the victim's position against the stored event locations, which
				// CreateEvent sets from victim positions; one match within 50 units suppresses the
				// new alert.
				if(eventList[i].InRange(victim.transform.position))
				{
					haveExisting = true;
					break;
				}
			}
			GameUtil.Log4Yellow("attempted notify: " + haveExisting + ", ");
			if(!haveExisting)
			{
				// The message, icon and vibration happen only when the pool had a free object.
				if(CreateEvent(victim.transform.position))
				{
					//Send notification to ingame notification system for player
					MessageCenter.Singleton.Log(victim.GetDescription() + " is engaged in combat");
					CreateMapAlertIcon(victim.transform.position);
					//Vibrate controller
					VibrateController(0);
				}
			}
		}
		
		
	}
	
	public void NotifyCapturePointContested(CapturePointPropertyConfigurator capturePoint)
	{
		CreateMapAlertIcon(capturePoint.transform.position);
	}
	
	private void JumpToEventPos(NotificationEventObject eventObj)
	{
		Transform nTile = TheSelector;
		if(nTile!=null)
		{
			TheSelector.position = eventObj.eventLocation;
		}
	}

	private void CreateMapAlertIcon(Vector3 pos)
	{
		// Placed 30 units above the target and turned 90 degrees about X, so the icon lies flat in
		// the horizontal plane under the top-down view.
		Vector3 alertPos = new Vector3(pos.x, pos.y + 30.0f, pos.z);
		Quaternion newIconRotation = Quaternion.Euler(90, 0, 0);
		
		GameObject alert = Instantiate(_alertIconPrefab, alertPos, newIconRotation) as GameObject;
		alert.name = "MiniMapAlert";
		alert.transform.parent = this.transform;
	}
}
