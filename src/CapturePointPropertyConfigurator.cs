/*
 * Networked capture point that registers its synced properties with the PropertyManager in Awake,
 * then on clients builds a type-specific visual and on the server parents itself under the
 * CapturePointManager. The capture status is a value from 0 to 1, and 0.5 is shown in the neutral
 * color. Network updates to the status and owner properties drive recoloring, capture callbacks to
 * the visual, and capture or loss announcements. Types other than NORMAL and VISION are one-time
 * objectives: they are gated by a synced active flag and a cooldown kept by
 * ObjectivePointController, and the server applies their effect in OnObjectiveCaptured.
 * ReadConfigParameter sets type, timing and trigger radius from a spawner, and for VISION points
 * it spawns the fog-revealing areas.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;

public class CapturePointPropertyConfigurator : MonoBehaviour, IPropertyConfigurator, INavigatable
{
    /// <summary>
    /// Used both as the sphere radius of each revealer area's trigger and as the range passed to
    /// StartArea.
    /// </summary>
    private const float VISION_RANGE = 20f;

    public enum TeamType
    {
        Neutral,
        Friendly,
        Hostile
    }

    // -----------------------------------------------------
    // EVENT & DELEGATE
    // -----------------------------------------------------	
    public event Action<float> OnClientCaptured;
    /// <summary>
    /// OnClientCaptureTick fires with the status whenever it lies strictly between 0 and 1.
    /// OnClientCaptured fires only for NORMAL and VISION points, when the status reaches exactly 0
    /// or 1.
    /// </summary>
    public event Action<float> OnClientCaptureTick;

    // -----------------------------------------------------
    // Variable
    // -----------------------------------------------------
    public CapturePointStatusProperty _statusP;
    public CapturePointOwnerProperty _ownerP;
    public CapturePointCapturingProperty _capturerCountP;

    public FOWRevealer TheRevealer;

    /// <summary>
    /// Owner team seen at the previous owner update, where 0 means no owner. Comparing it with the
    /// new owner decides whether an update is a gain or a loss.
    /// </summary>
    private short _previousOwner = 0;

    /// <summary>
    /// One prefab per point type. On clients, Start instantiates only the prefab that matches
    /// TheCapturePointType.
    /// </summary>
    [SerializeField]
    private PeriodicDamagePoint PeriodicDamageVersion;
    [SerializeField]
    private BulkDamagePoint BulkDamageVersion;
    [SerializeField]
    private VisionRootPoint VisionEnablerVersion;
    [SerializeField]
    private HealthItemPoint HealthPointVersion;

    public CapturePointVisualBase capturePointVisual;

    private HealthProperty _healthP;

    public CapturePoint TheCapturePoint { get; set; }

    public PropertyManager ThePropertyManager { get; set; }

    public CapturePointStatusAgent TheStatusAgent { get; set; }

    public ObjectivePointController TheObjectivePointController { get; set; }
    public ObjectivePointProperty TheObjectivePointProperty { get; set; }
    
    /// <summary>
    /// The type lives in the synced ObjectivePointProperty as a short, so client and server read
    /// the same value. It cannot be read before RegisterProperties has created that property.
    /// </summary>
    public CapturePointType TheCapturePointType { 
		get {
			return (CapturePointType)TheObjectivePointProperty.mObjectivePointType.Data;
		} 
		set {
			TheObjectivePointProperty.mObjectivePointType.Data = (short)value;
		}
	}
	
    /// <summary>
    /// Repeatable points (NORMAL, VISION) always report true and ignore the setter. One-time
    /// objectives read and write the synced active flag.
    /// </summary>
    public bool Available { 
		get {
			if(IsOneTimeObjective() == false){
				return true;
        }
			else {
				return TheObjectivePointProperty.mObjectiveActive.Data;
			}
			
		} 
		private set {
			if(IsOneTimeObjective())
				TheObjectivePointProperty.mObjectiveActive.Data = value;
		}
	}
	
    public float CaptureStatus
    {
        get
        {
            return _statusP.mStatus.Data;
        }
        set
        {
            // The value is clamped first, and the color is refreshed only on a real change. For
            // example, assigning 1.3 while the status is already 1 does nothing.
            float newStatus = Mathf.Clamp(value, 0, 1);
            if (newStatus != _statusP.mStatus.Data)
            {
                _statusP.mStatus.Data = newStatus;
                SetCapturePointOwner(_statusP.mStatus.Data);
            }
        }
    }

    public float TotalCaptureTime { set; get; }

    public List<AreaEntityPropertyConfigurator> RevealedAreas = new List<AreaEntityPropertyConfigurator>();

    /// <summary>
    /// Holds the net ID from NetInfo's update event and stays -1 until that event fires.
    /// </summary>
    private int mID = -1;
    
	public Transform[] VisionPosition { get; set;}

    private void Awake()
    {
        // The controller is created first because RegisterPropertyEvent binds its
        // ClientSideUpdate. RegisterProperties has to run before RegisterPropertyEvent, since
        // handler registration reads _statusP's type.
        TheObjectivePointController = new ObjectivePointController(this);
        RegisterProperties();
        RegisterPropertyEvent();

        NetInfo tempNetInfo = GetComponent(typeof(NetInfo)) as NetInfo;
        tempNetInfo.NetIDUpdateEvent += NetIDUpdateHandler;
    }

    private void Start()
    {
        // The server parents the point under the manager. Clients parent it under the connection
        // entities object and build the visual.
        if (GameUtil.IsServer())
        {
            GameObject parent = CapturePointManager.Singleton.gameObject;
            GameUtil.AssignChildParent(gameObject, parent);
        }
        else
        {
            GameUtil.AssignChildParent(gameObject, GameUtil.FindObject("ConnectionEntities"));

            if (TheCapturePointType == CapturePointType.NORMAL)
            {
                capturePointVisual = Instantiate(PeriodicDamageVersion) as CapturePointVisualBase;
            }
            else if (TheCapturePointType == CapturePointType.BULK_DAMAGE)
            {
                capturePointVisual = Instantiate(BulkDamageVersion) as CapturePointVisualBase;
            }
            else if (TheCapturePointType == CapturePointType.FORMATION_HEAL)
            {
                capturePointVisual = Instantiate(HealthPointVersion) as CapturePointVisualBase;
            }
            else if (TheCapturePointType == CapturePointType.VISION)
            {
                capturePointVisual = Instantiate(VisionEnablerVersion) as CapturePointVisualBase;
            }

            // Types with no branch above leave capturePointVisual null, so they get no visual and
            // no event wiring.
            if (capturePointVisual != null)
            {
                capturePointVisual.transform.parent = transform;
                capturePointVisual.transform.localPosition = Vector3.zero;
                capturePointVisual.SetOwner(this);
                // These subscriptions are what route network status updates into the visual.
                OnClientCaptureTick += capturePointVisual.OnCaptureTick;
                OnClientCaptured += capturePointVisual.OnCapturedCallback;
            }

            if (TheCapturePointType == CapturePointType.NORMAL)
            {
                // If the net ID event has not fired yet, the name ends in -1.
                gameObject.name = "Capture Point " + mID;
            }
            else
            {
                // Concatenating with an empty string yields the enum member's name.
                gameObject.name = TheCapturePointType + "";
            }

            if (TheStatusAgent != null)
            {
                TheStatusAgent.OnNameUpdate();
            }
        }

        // Recolors the point when the team controller event fires, which lets a client apply the
        // owner color once its own team is known.
        ClientManager.TheTeamControllerEvent += SetCapturePointColor;
    }

    private void Update()
    {
        // Nothing runs, on server or client, unless the game is running.
        if (GameUtil.TheGameStatus != GameStatus.Running)
        {
            return;
        }
        if (TheStatusAgent != null)
        {
            TheStatusAgent.Update();
        }

        // Only NORMAL points copy the owner team into TheTeamBelong.
        if (_ownerP != null && TheCapturePointType == CapturePointType.NORMAL)
            TheTeamBelong = (TeamBaseEnum)_ownerP.mTeam.Data;       // This data persists in orbs after owner has changed to neutral.

        if (GameUtil.IsClient())
        {
            // Only consider map revealed state if objective is one time objective (only affects monoliths)
            if (IsOneTimeObjective())
            {
                // While the point's position is visible through the fog of war, its active state
                // is cached in LatestKnownActive and shown directly.
                IsVisibleInMap = FOWSystem.instance.IsVisible(transform.position);
                if (IsVisibleInMap)
                {
                    TheObjectivePointController.LatestKnownActive = Available;
                    if (capturePointVisual != null)
                    {
                        capturePointVisual.Activate(Available);
                        capturePointVisual.ShowMinimapRep(Available);
                    }
                }
                else if (capturePointVisual != null)
                {
                    // While the point is hidden, the minimap keeps the last seen state, so changes
                    // out of vision are not revealed.
                    capturePointVisual.ShowMinimapRep(TheObjectivePointController.LatestKnownActive);
                }
            }
        }
        else
        {
            if (TheObjectivePointController != null)
            {
                // All server-side objective logic, such as cooldown progress, is delegated to the
                // controller each frame.
                TheObjectivePointController.ServerSideUpdate(TheObjectivePointProperty);
            }
        }
    }

    public void NetIDUpdateHandler(int netid)
    {
        mID = netid;
    }

    // -----------------------------------------------------
    // Property
    public void RegisterPropertyEvent()
    {

        // Handlers are keyed by property type. The status handler uses _statusP's runtime type, so
        // _statusP must already exist.
        ThePropertyManager.AddPropertyHandler(_statusP.GetType(), OnCaptureStatusUpdate);
        ThePropertyManager.AddPropertyHandler(typeof(CapturePointOwnerProperty), OnCapturePointOwnerProperty);
        ThePropertyManager.AddPropertyHandler(typeof(HealthProperty), OnHealthProperty);

        ThePropertyManager.AddPropertyHandler(typeof(ObjectivePointProperty), TheObjectivePointController.ClientSideUpdate);
        ThePropertyManager.AddPropertyHandler(typeof(CapturePointCapturingProperty), OnCaptureChangeInContester);
    }

    public void RegisterProperties()
    {
        ThePropertyManager = GetComponent(typeof(PropertyManager)) as PropertyManager;
        // A PropertyManager that already holds properties is left untouched, which avoids
        // duplicate registration. The fields here then keep whatever values they had.
        if (ThePropertyManager.Properties.Count > 0)  // Registered already.
        {
            return;
        }

        TheCapturePoint = new CapturePoint(gameObject, this);
        
        ThePropertyManager.AddServerProperty(new Position96_Property());
        ThePropertyManager.AddServerProperty(new DegreeYProperty());

        _healthP = new HealthProperty();
        _healthP.mCurrentHealth.Data = 100.0f;
        _healthP.mMaxHealth.Data = 100.0f;
        ThePropertyManager.AddServerProperty(_healthP);

        // ---------------------------------
        
        _statusP = new CapturePointStatusProperty();
        // Any change here goes through the setter, which colors the point neutral, so
        // TheCapturePoint has to be created above this line.
        CaptureStatus = 0.5f;
        ThePropertyManager.AddServerProperty(_statusP);

        _ownerP = new CapturePointOwnerProperty();
        ThePropertyManager.AddServerProperty(_ownerP);

        _capturerCountP = new CapturePointCapturingProperty();
        ThePropertyManager.AddServerProperty(_capturerCountP);

        // ---------------------------------
        TheObjectivePointProperty = new ObjectivePointProperty();
        // Registered last. TheCapturePointType and Available read this property, so they cannot be
        // used earlier in this method.
        ThePropertyManager.AddServerProperty(TheObjectivePointProperty);
    }

    public void OnCaptureChangeInContester(NetProperty np)
    {
        CapturePointCapturingProperty capturePointCapturingProperty = np as CapturePointCapturingProperty;
        
        if(capturePointVisual != null)
        {
            // Forwards the synced formation count to the visual, if one exists.
            capturePointVisual.OnCapturerCountUpdate(capturePointCapturingProperty.mFormationCount.Data);
        }
    }

    public void OnCapturePointOwnerProperty(NetProperty np)
    {
        //Its a gain point of one of the players
        if (_previousOwner == 0)
        {
            // Until the local team is known, no message or revealer change happens, but
            // _previousOwner is still updated below.
            if (_ownerP.mTeam.Data != 0 && ClientManager.Singleton.TeamInControl != null)
            {
                if (TheCapturePointType == CapturePointType.VISION)
                {
                    if ((int)ClientManager.Singleton.TeamInControl.TeamKey == _ownerP.mTeam.Data)
                    {
                        MessageCenter.Singleton.Log("You have captured the Witch Hut");
                        TheRevealer.isActive = true;
                        AudioManager.Singleton.PlaySFX(IngameOnlySFX.Announcement_VisionPoint_Captured_OwnTeam);
                    }
                    else
                    {
                        MessageCenter.Singleton.Log("Enemy have captured the Witch Hut");
                        // When the enemy captures the point, the local revealer is turned off.
                        TheRevealer.isActive = false;
                        AudioManager.Singleton.PlaySFX(IngameOnlySFX.Announcement_VisionPoint_Captured_EnemyTeam);
                    }
                }
                else if (TheCapturePointType == CapturePointType.NORMAL)
                {
                    if ((int)ClientManager.Singleton.TeamInControl.TeamKey == _ownerP.mTeam.Data)
                    {
                        MessageCenter.Singleton.Log("You have captured a Monolith");
                        TheRevealer.isActive = true;
                        AudioManager.Singleton.PlaySFX(IngameOnlySFX.Announcement_ControlPoint_Captured_OwnTeam);
                    }
                    else
                    {
                        MessageCenter.Singleton.Log("Enemy have captured a Monolith");
                        TheRevealer.isActive = false;
                        AudioManager.Singleton.PlaySFX(IngameOnlySFX.Announcement_ControlPoint_Captured_EnemyTeam);
                    }
                }
            }
        }
        else
        {
            // Only the team that held the point hears the loss message.
            if (_ownerP.mTeam.Data == 0 && ClientManager.Singleton.TeamInControl != null)
            {
                if (TheCapturePointType == CapturePointType.VISION)
                {
                    if ((short)ClientManager.Singleton.TeamInControl.TeamKey == _previousOwner)
                    {
                        MessageCenter.Singleton.Log("You have lost the Witch Hut");
                        TheRevealer.isActive = false;
                        AudioManager.Singleton.PlaySFX(IngameOnlySFX.Announcement_VisionPoint_Lost);
                    }
                }
                else if (TheCapturePointType == CapturePointType.NORMAL)
                {
                    if ((short)ClientManager.Singleton.TeamInControl.TeamKey == _previousOwner)
                    {
                        MessageCenter.Singleton.Log("You have lost a Monolith");
                        TheRevealer.isActive = false;
                        AudioManager.Singleton.PlaySFX(IngameOnlySFX.Announcement_ControlPoint_Lost);
                    }
                }
            }
        }
        // Recorded on every call so the next update compares against this value.
        _previousOwner = _ownerP.mTeam.Data;
    }

	public void OnCaptureStatusUpdate(NetProperty np)
	{
		// For a status of 0.7, only the tick fires. For a status of 1 on a NORMAL or VISION point,
		// the point is recolored and OnClientCaptured fires, but the tick does not.
		CapturePointStatusProperty pwp = np as CapturePointStatusProperty;
        // capture point does not trigger dominant ownership properly for all cases, so put this here.

        if (TheCapturePointType == CapturePointType.NORMAL || TheCapturePointType == CapturePointType.VISION)
        {
            SetCapturePointOwner(pwp.mStatus.Data);
            if (pwp.mStatus.Data == 0 || pwp.mStatus.Data == 1)
            {
                if (OnClientCaptured != null)
                {
                    OnClientCaptured(pwp.mStatus.Data);
                }
            }
        }

        // This check applies to every point type, not only to NORMAL and VISION.
        if (pwp.mStatus.Data != 0 && pwp.mStatus.Data != 1)
        {
            if (OnClientCaptureTick != null)
            {
                OnClientCaptureTick(pwp.mStatus.Data);
            }
        }
	}

    void SetCapturePointOwner(float statusValue)
    {
        // Exact float comparisons. A status of 0.5 gives the neutral color, 0 or 1 gives the owner
        // team's color, and any other value leaves the color unchanged.
        if (statusValue == 0.5f)
        {
            Color col = ColorUtil.GetColor(TeamBaseEnum.NONE, ColorTarget.General);
            TheCapturePoint.SetCapturePointColor(col);
        }
        else if (statusValue == 0)
        {
            SetCapturePointColor();
        }
        else if (statusValue == 1)
        {
            SetCapturePointColor();
        }
    }
    
    public void SetCapturePointColor()
    {
        // Dont update yet if client has not set its team.
        if (GameUtil.IsClient() && ClientManager.Singleton.TeamInControl == null)
            return;
        
        // The color comes from the owner property's team, not from the status value.
        Color col = ColorUtil.GetColor((TeamBaseEnum)_ownerP.mTeam.Data, ColorTarget.General);
        TheCapturePoint.SetCapturePointColor(col);
    }

    //Server side callin the objective is capture by a formation
    public void OnObjectiveCaptured(List<Formation> formations)
    {
        // For NORMAL and VISION points, Available is always true and the setter has no effect, so
        // they never return here and never stop being available.
        if (!Available)
            return;

        Available = false;
        // Assumes formations is non-empty. The team of the first formation is recorded as the
        // capturer.
        TheObjectivePointProperty.mLastCapturedTeam.Data = (short)formations[0].GetTeam().TeamNetId;
        TheObjectivePointController.GoOnCooldown();

        if (TheCapturePointType == CapturePointType.BULK_DAMAGE)
        {
            if (TheObjectivePointProperty.mLastCapturedTeam.Data == (short)TeamBaseEnum.ONE)
            {
                // Bulk damage takes CaptureValue from the opposing team's health. A captured team
                // other than ONE or TWO deducts nothing.
                TeamManager.Singleton.DeductHealth(TeamBaseEnum.TWO, TheObjectivePointController.CaptureValue, TeamHealthDeductEnum.ByObjectiveCapturePoint);
            }
            else if (TheObjectivePointProperty.mLastCapturedTeam.Data == (short)TeamBaseEnum.TWO)
            {
                TeamManager.Singleton.DeductHealth(TeamBaseEnum.ONE, TheObjectivePointController.CaptureValue, TeamHealthDeductEnum.ByObjectiveCapturePoint);
            }
        }
        else if (TheCapturePointType == CapturePointType.MANA_CRYSTAL)
        {
            // Done in Soldier Army
        }
        else if (TheCapturePointType == CapturePointType.TEAM_HEALTH_HEAL)
        {
            // Done in TeamHealthRestoreTask
        }
        else if (TheCapturePointType == CapturePointType.FORMATION_HEAL)
        {
            for (int i = 0; i < formations.Count; i++)
            {
                // Every formation in the list is healed by CaptureValue, not just the first one.
                formations[i].PConfig.RestoreHealth(TheObjectivePointController.CaptureValue);
            }
        }
    }
    
    void OnDestroy()
    {
        // Unsubscribes from the static event so the destroyed component is no longer called.
        ClientManager.TheTeamControllerEvent -= SetCapturePointColor;
        if (TheStatusAgent != null)
        {
            TheStatusAgent.CleanUp();
        }
    }

    #region handler
    /// <summary>
    /// Registered for HealthProperty updates but does nothing.
    /// </summary>
    public void OnHealthProperty(NetProperty np)
    {
    }

    public void OnArmorProperty(NetProperty np)
    {
    }
    #endregion

    //Server
    public void ReadConfigParameter(ISpawner sp)
    {
        // Server-side setup. It assumes the spawner is a CapturePointEntitySpawner.
        CapturePointEntitySpawner cpSpawner = sp as CapturePointEntitySpawner;
        TheCapturePointType = cpSpawner.capturePointType;
        TotalCaptureTime = cpSpawner.CaptureTime;
		VisionPosition = cpSpawner.VisionPosition;
        // One-time objectives start inactive until MakeAvailable runs.
        Available = false;

        TheObjectivePointProperty.mCooldown.Data = cpSpawner.Cooldown;
        TheObjectivePointProperty.mDisplayCooldown.Data = cpSpawner.DisplayCooldown;
        TheObjectivePointProperty.mGroupID.Data = (byte)cpSpawner.GroupID;
        TheObjectivePointController.CaptureValue = cpSpawner.value;
        
        if(TheCapturePoint != null)
        {
            if (TheCapturePointType == CapturePointType.FORMATION_HEAL)
            {
                // Contact trigger radius is 3 for formation heal points and 9 for all other types.
                TheCapturePoint.InitializeContactTrigger(3.0f);
            }
            else
                TheCapturePoint.InitializeContactTrigger(9.0f);
        }

        // VISION points spawn their revealers at once. Other non-NORMAL types are scheduled with
        // the manager to open at FirstAvailableTime. NORMAL points get neither.
        if (TheCapturePointType == CapturePointType.VISION)
        {
            InitRevealersForVision();
        }
        else if (TheCapturePointType != CapturePointType.NORMAL)
        {
            CapturePointManager.Singleton.RegisterObjectiveStart(cpSpawner.FirstAvailableTime, this);
        }
    }

    public void MakeAvailable()
    {
        // Sets the synced active flag, shows the status agent, and asks the capture point to
        // recheck its status.
        Available = true;
        if(TheStatusAgent != null)
            TheStatusAgent.Show(true);
        
        TheCapturePoint.VerifyStatus();
    }

    //Customization of ObjectivePointProperty, same for Client and Server
    public bool IsOneTimeObjective()
    {
        // NORMAL and VISION are repeatable, and every other type is treated as one-time.
        if (TheCapturePointType == CapturePointType.NORMAL || TheCapturePointType == CapturePointType.VISION)
            return false;
        else
            return true;
    }

    public void InitRevealersForVision()
    {
        // Spawns one server area entity per vision position. A failed spawn logs and stops the
        // loop, and areas created before it stay in RevealedAreas.
        for (int i = 0; i < VisionPosition.Length; ++i)
        {
            NetObjectInfo areaInfo = NetEntitySystem.Singleton.SpawnNetObjectServer(NetObjectEnum.SERVERAREAENTITY, VisionPosition[i].position, ReservedNetID.ARENA);
            ContactTrigger areaTrigger;
            AreaEntityPropertyConfigurator configurator;
            if (areaInfo == null)
            {
                Debug.LogError("CapturePointPropertyConfigurator::InitRevealersForVision failed to create AreaEntity");
                return;
            }
            areaTrigger = areaInfo.TheObject.GetComponent(typeof(ContactTrigger)) as ContactTrigger;
            configurator = areaInfo.TheObject.GetComponent(typeof(AreaEntityPropertyConfigurator)) as AreaEntityPropertyConfigurator;
            areaTrigger.transform.position = VisionPosition[i].position;
            // The Max keeps the radius at least 0.1. With VISION_RANGE at 20, the radius is 20.
            areaTrigger.SphereRadius = Mathf.Max(0.1f, VISION_RANGE);
            // An infinite duration keeps the area alive until it is shut down explicitly.
            areaTrigger.DurationToShutDown = float.PositiveInfinity;
            areaTrigger.OnShutdown += configurator.ShutdownArea;
            configurator.StartArea(0, VISION_RANGE);
            RevealedAreas.Add(configurator);
        }             
    }

    public void ChangeVisionOwnership(int teamNetID)
    {
        for (int i = 0; i < RevealedAreas.Count; ++i)
        {
            // Gives every revealer area to the new team.
            RevealedAreas[i].ChangeOwnership(teamNetID);
        }
    }
	
	public int GetGroupID()
	{
		// Byte group ID copied from the spawner in ReadConfigParameter.
		return TheObjectivePointProperty.mGroupID.Data;
	}

    private float prevCaptureStatus = 0.0f;
    
    private void DetectPointContestedAndPlaySound()
    {
        // Plays when the status equals the local TeamNetId minus 1 and has changed since the last
        // call. For example, team net ID 1 matches status 0. TeamInControl must be set.
        if(ClientManager.Singleton.TeamInControl.TeamNetId - 1 == CaptureStatus && prevCaptureStatus != CaptureStatus)
        {                
            AudioManager.Singleton.PlaySFX(IngameOnlySFX.Announcement_ControlPoint_Contested);
            IngameNotification.Singleton.NotifyCapturePointContested(this);
        }

        // Stored on every call so the announcement plays only once per change.
        prevCaptureStatus = CaptureStatus;
    }

    /// <summary>
    /// Written each running frame from the owner team, for NORMAL points only.
    /// </summary>
    public TeamBaseEnum TheTeamBelong;
    public bool IsVisibleInMap = false;
}
