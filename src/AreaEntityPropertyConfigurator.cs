/*
 * Drives a networked area entity that belongs to a team and is placed by a skill. Awake registers
 * position, facing and area properties with the sibling PropertyManager. StartArea, StealthArea,
 * ShutdownArea and ChangeOwnership write the shared _areaP. On clients, OnAreaEntityProperty
 * reacts to each received area update: it shows or hides the child visuals, adds a fog-of-war
 * revealer, starts a countdown and spawns the ground effect. Each client frame, Update decides
 * whether the local team may see the area and keeps the timer widget above it.
 */
using UnityEngine;
using System.Collections;

public class AreaEntityPropertyConfigurator : MonoBehaviour, IPropertyConfigurator, INavigatable
{
    /// <summary>
    /// The area property registered by RegisterProperties; UpdateTimer and every server-side setter
    /// read or write this instance.
    /// </summary>
    AreaEntityProperty _areaP;
    /// <summary>
    /// Game-clock reading at which setup ends; null when no setup countdown is running. Set once
    /// per phase by UpdateTimer.
    /// </summary>
    float? _setupEndTime;
    float? _lifespanEndTime;
    /// <summary>
    /// Added lazily by OnAreaEntityProperty the first time an owned area has a positive reveal
    /// distance, then only toggled.
    /// </summary>
    FOWRevealer _fowRevealer;
    public PropertyManager ThePropertyManager { get; set;}

    GameObject _areaEffects;

    public float TheLifeSpan { get; set; }
    /// <summary>
    /// Created on first need by LazyInitTimer; stays null for areas that never have a lifespan or
    /// setup time, so every timer path checks it.
    /// </summary>
    TimerUI _timerUI;

    void Awake()
    {

        Debug.Log("AreaEntityPropertyConfigurator Awake************");

        (this as IPropertyConfigurator).RegisterProperties();
        (this as IPropertyConfigurator).RegisterPropertyEvent();

        NetInfo info = GetComponent(typeof(NetInfo)) as NetInfo;
        info.NetIDUpdateEvent += NetIDUpdateHandler;

    }

    void Start()
    {
        // Reparents the area under the shared "ConnectionEntities" object once the scene has
        // started.
        GameUtil.AssignChildParent(gameObject, GameUtil.FindObject("ConnectionEntities"));
    }

    void Update()
    {
        if (GameUtil.IsClient())
        {
            // the owner is eqal to the local team
            bool isOwned = ClientManager.Singleton.TheTeamBaseId == TeamBaseEnum.Nil ? false : ClientManager.Singleton.TheTeamBaseId == (TeamBaseEnum)_areaP.mTeam.Data;
			
			if (Time.frameCount % 30 == 0)
			{
				// Can't check in the late update as the playrs may be updated with an
				// "old" version of the scout area.
				_hasScoutNearby = HasTrueSightNearArea();
			}
			
            // Precedence makes this isOwned || (visible && (not Setup || scout nearby)). The
            // owning team always sees the area. Other teams need the spot to be fog-visible, and
            // while the status is Setup they also need a true-sight formation nearby.
            if (isOwned || FOWSystem.instance.IsVisible(transform.position) && (_areaP.mStatus.Data != (byte)NetLifeStatus.Setup || _hasScoutNearby))
            {
                if (_timerUI != null)
                {
                    if (_lifespanEndTime.HasValue)
                    {
                        // The remaining lifespan: the game clock counts down to _lifespanEndTime,
                        // the clock reading at which the lifespan ends.
                        _timerUI.OnCurrentValueChanged(SystemPropertyConfigurator.Singleton.GetGameTime() - _lifespanEndTime.Value);
                    }
                    else if (_setupEndTime.HasValue)
                    {
                        // The remaining setup time: the game clock counts down to _setupEndTime.
                        _timerUI.OnCurrentValueChanged(SystemPropertyConfigurator.Singleton.GetGameTime() - _setupEndTime.Value);
                    }
                    
                    UpdateTimerPosition();
                }

                ShowAreaVisuals(true);
            }
            else
            {
                HideTimer();
                ShowAreaVisuals(false);
            }
        }
    }

    private void UpdateTimerPosition()
    {
        // Two cameras are used: Camera.main projects the world point, and the NGUI camera turns
        // that viewport point back into a UI-space position.
        Camera mainCam = UICamera.mainCamera;
        if (mainCam == null)
        {
            return;
        }

        float heightAboveTarget = 1f;
        Vector3 posAboveTarget = this.gameObject.transform.position + new Vector3(0f, heightAboveTarget, 0f);
        Vector3 screenViewportPoint = Camera.main.WorldToViewportPoint(posAboveTarget);

        // Skips work while the projected point has not moved; HideTimer resets _previousPos to
        // zero so the next visible frame always repositions.
        if (_previousPos == screenViewportPoint)
        {
            return;
        }

        // Accepts points in front of the camera and up to 20% outside each viewport edge, so the
        // timer slides off screen instead of popping out.
        if (screenViewportPoint.z > 0f && screenViewportPoint.x > -0.2f && screenViewportPoint.x < 1.2f &&
            screenViewportPoint.y > -0.2f && screenViewportPoint.y < 1.2f)
        {
            _previousPos = screenViewportPoint;
            Vector3 worldPos = mainCam.ViewportToWorldPoint(screenViewportPoint);
            _timerUI.TimerObject.transform.position = worldPos;

            Vector3 newLocalPos = _timerUI.TimerObject.transform.localPosition;
            newLocalPos.z = 0f;
            // Flattens the local z onto the UI plane and lifts the widget 30 local units (1 × 30)
            // above the projected point.
            _timerUI.TimerObject.transform.localPosition = newLocalPos + new Vector3(0f, heightAboveTarget * 30f, 0f);
        }
        else
        {
            HideTimer();
        }
    }

    private void HideTimer()
    {
        if (_timerUI != null)
        {
            // Parks the widget far off screen rather than deactivating it, so the next reposition
            // only needs to move it back.
            _timerUI.TimerObject.transform.localPosition = new Vector3(-6000000.0f, 0.0f, 0.0f);
            _previousPos = Vector3.zero;
        }
    }

    // when we get the NetworkID
    public void NetIDUpdateHandler(int netid)
    {
        name = "Area Entity " + netid;
    }
    public void RegisterPropertyEvent()
    {
        if (GameUtil.IsClient())
        {
            // Only clients listen for area updates; the server side writes the property instead of
            // reacting to it.
            ThePropertyManager.AddPropertyHandler(
            typeof(AreaEntityProperty),
            OnAreaEntityProperty);
        }
    }


    public void RegisterProperties()
    {
        ThePropertyManager = GetComponent(typeof(PropertyManager)) as PropertyManager;
        // Returns early if the manager already holds properties, so the three properties are added
        // only once.
        if (ThePropertyManager.Properties.Count > 0) return;

        ThePropertyManager.AddServerProperty(new Position96_Property());
        ThePropertyManager.AddServerProperty(new DegreeYProperty());
        _areaP = new AreaEntityProperty();
        ThePropertyManager.AddServerProperty(_areaP);
    }

    public void OnAreaEntityProperty (  NetProperty  np  )  {
        AreaEntityProperty areaEntityP  =  np  as  AreaEntityProperty;
        byte status = areaEntityP.mStatus.Data;
        bool isOwned = ClientManager.Singleton.TheTeamBaseId == TeamBaseEnum.Nil ? false : ClientManager.Singleton.TheTeamBaseId == (TeamBaseEnum)areaEntityP.mTeam.Data;

        // Death recycles the ground effect and deactivates the whole object; nothing below runs
        // for a dead area.
        if (status == (byte) NetLifeStatus.Death)
        {
            if (_areaEffects != null)
            {
                VisualEffectManager.Singleton.RecycleEffect(_areaEffects);
            }
            HideTimer();
            this.gameObject.SetActive(false);
            return;
        }

        // A Setup area is shown here only to its own team; Update may later show it to others when
        // they can see through stealth.
        if (status == (byte)NetLifeStatus.Alive || (status == (byte)NetLifeStatus.Setup && isOwned))
        {
            ShowAreaVisuals(true);

            if (areaEntityP.mRevealDistance.Data > 0f && isOwned)
            {
                // The revealer range is set only at creation, so a later change to mRevealDistance
                // does not resize it.
                if (_fowRevealer == null)
                {
                    _fowRevealer = this.gameObject.AddComponent<FOWRevealer>();
                    _fowRevealer.range.x = areaEntityP.mRevealDistance.Data;
                    _fowRevealer.range.y = areaEntityP.mRevealDistance.Data;
                    _fowRevealer.lineOfSightCheck = FOWSystem.LOSChecks.EveryUpdate;
                }
                _fowRevealer.isActive = true;
            }
            else if (_fowRevealer != null)
            {
                _fowRevealer.isActive = false;
            }
        }
        else
        {
            HideTimer();
            ShowAreaVisuals(false);
        }

        // Runs on every update, but UpdateTimer captures each phase's end time only once.
        UpdateTimer();

        // The effect is spawned once per object; later updates leave it in place.
        if (_areaEffects == null)
        {
            GameObject effectObject = SkillManager.Singleton.GetSkillGameObject(areaEntityP.mSkillId.Data);
            if (effectObject != null)
            {
                SkillConfiguration config = effectObject.GetComponent(typeof(SkillConfiguration)) as SkillConfiguration;
                GameObject effect = config.GetVisualEffectByIdx(areaEntityP.mEffectMask.Data);
                if (effect != null)
                {
                    _areaEffects = VisualEffectManager.Singleton.GetVisualEffect(effect);

                    RaycastHit rHit;
                    // Casts from 100 units above straight down for 200 units against terrain and
                    // building blocks, so the effect snaps to ground within 100 units above or
                    // below the entity. If nothing is hit, it stays at the entity's own position.
                    if (Physics.Raycast(new Vector3(transform.position.x, transform.position.y + 100f, transform.position.z),
                        Vector3.down,
                        out rHit,
                        200f,
                        GameUtil.GetLayerMask(LayerEnum.Terrain) | GameUtil.GetLayerMask(LayerEnum.BuildingBlock) ))
                    {
                        _areaEffects.transform.position = rHit.point;
                    }
                    else
                    {
                        _areaEffects.transform.position = transform.position;
                    }

                    // Parenting makes the effect a child, so ShowAreaVisuals hides and shows it
                    // together with the other children.
                    _areaEffects.transform.parent = transform;
                    VisualEffectManager.Singleton.EnableEffect(_areaEffects, true);
                }
            }
        }
    }
    
    private void LazyInitTimer()
    {
        if (_timerUI == null)
        {
            _timerUI = new TimerUI();
            _timerUI.TimerObject = GameUtil.CreateGameObjectByPrefabPath("ClientOGIG/UIRoot_NGUI/TimerUI");
            _timerUI.Init();
        }
    }
    
    /// <summary>
    /// Lifespan takes priority over setup. An end time (the game-clock reading at which the phase
    /// ends) is captured only the first time each phase is seen, so repeated updates don't restart
    /// the countdown.
    /// </summary>
    private void UpdateTimer()
    {
        if (_areaP.mLifespan.Data > 0)
        {
            LazyInitTimer();
            
            if (!_lifespanEndTime.HasValue)
            {
                _timerUI.SetSliderColor(Color.white);
                _timerUI.TimerMaxDuration = _areaP.mLifespan.Data;
                _lifespanEndTime = SystemPropertyConfigurator.Singleton.GetGameTime() - _areaP.mLifespan.Data;
            }
        }
        else
        {
            // Clearing the end time once a phase's value is zero means a later nonzero value
            // starts a fresh countdown rather than reusing an old end time.
            _lifespanEndTime = null;
        
            if (_areaP.mSetupTime.Data > 0)
            {
                LazyInitTimer();
                
                if (!_setupEndTime.HasValue)
                {
                    _timerUI.SetSliderColor(Color.yellow);
                    _timerUI.TimerMaxDuration = _areaP.mSetupTime.Data;
                    // Example: setup time 5 read at clock 40 gives an end time of 35.
                    _setupEndTime = SystemPropertyConfigurator.Singleton.GetGameTime() - _areaP.mSetupTime.Data;
                }
            }
            else
            {
                _setupEndTime = null;
            }
        }
    }

    public void StartArea(int skillID, byte effectMask, Team team, float revealDistance)
    {
        // Fields are narrowed to the property types: the skill id to ushort and the team id to one
        // byte.
        _areaP.mSkillId.Data = (ushort)skillID;
        _areaP.mEffectMask.Data = effectMask;
        _areaP.mTeam.Data = (byte)team.TeamNetId;
        _areaP.mStatus.Data = ((byte)NetLifeStatus.Alive);
        _areaP.mRevealDistance.Data = revealDistance;
        
        if (revealDistance > 0)
        {
            // Vision registration waits for the Playing state, so this coroutine may span several
            // frames.
            StartCoroutine(RegisterAsVisionArea());
        }
    }
    
    public void StartArea(int teamNetID, float revealDistance)
    {
        // Unlike the four-argument overload, this leaves the skill id and effect mask unchanged,
        // so a client spawns an effect from whatever values those fields already hold.
        _areaP.mTeam.Data = (byte)teamNetID;
        _areaP.mStatus.Data = ((byte)NetLifeStatus.Alive);
        _areaP.mRevealDistance.Data = revealDistance;
        
        if (revealDistance > 0)
        {
            StartCoroutine(RegisterAsVisionArea());
        }
    }

    // Register the entity on the sight vision domain
    public IEnumerator RegisterAsVisionArea()
    {
        while (GameUtil.TheGameStatus != GameStatus.Playing)
        {
            yield return null;
        }
            
        TeamSight.Singleton.AddVisionArea(this);
    }
    
    public void ShutdownArea()
    {
        // Clients receiving Death deactivate the object in OnAreaEntityProperty.
        _areaP.mStatus.Data = ((byte)NetLifeStatus.Death);
        TeamSight.Singleton.RemoveVisionArea(this);
    }

    // hides the area from the other teams
    public void StealthArea()
    {
        if (_areaP.mStatus.Data == (byte)NetLifeStatus.Alive)
        {
            // Only an Alive area switches to Setup, the status that Update and
            // OnAreaEntityProperty hide from other teams. Dead or already stealthed areas keep
            // their status, but the lifespan is still pushed below.
            _areaP.mStatus.Data = (byte)NetLifeStatus.Setup;
        }

        UpdateLifespanToClient();
    }

    public void StartStealthArea(float time)
    {
        // The delay is truncated to whole seconds for the network field (2.7 becomes 2), but
        // Invoke below still uses the exact delay.
        _areaP.mSetupTime.Data = (ushort)time;

        // Invoke finds the method by its string name, so renaming StealthArea breaks this call
        // without a compile error.
        Invoke("StealthArea", time);
    }

    public NetLifeStatus GetAreaStatus()
    {
        // Goes through byte because mStatus holds the NetLifeStatus value narrowed to one byte.
        return (NetLifeStatus)((byte)_areaP.mStatus.Data);
    }

    public void ReadConfigParameter(ISpawner sp)
    {
    }
    
    public void ChangeOwnership(int teamNetID)
    {
        _areaP.mTeam.Data = (byte)teamNetID;
    }

    public TeamBaseEnum GetOwner()
    {
        return (TeamBaseEnum)_areaP.mTeam.Data;
    }

    public float GetRevealDistance()
    {
        return _areaP.mRevealDistance.Data;
    }
    
    public void UpdateLifespanToClient()
    {
        // Publishes the lifespan and zeroes the setup time, so UpdateTimer on clients switches the
        // countdown from setup to lifespan.
        _areaP.mLifespan.Data = (ushort)TheLifeSpan;
        _areaP.mSetupTime.Data = 0;
    }
    
    public void ShowAreaVisuals(bool isShow)
    {
        for (int indx = 0; indx < transform.childCount; ++indx)
        {
            GameObject childObj = transform.GetChild(indx).gameObject;
            
            // Changes only children whose state differs, so calling this every frame from Update
            // does not re-trigger activation.
            if (childObj.activeSelf != isShow)
            {
                childObj.SetActive(isShow);
            }
        }
    }
	
	/// <summary>
	/// Refreshed every 30th frame by Update; between samples it holds the last result.
	/// </summary>
	bool _hasScoutNearby = false;
	
	public bool HasTrueSightNearArea()
	{
		var armies = ClientManager.Singleton.TeamInControl.GetArmys();
		
		for (int armyIndex = 0; armyIndex < armies.Count; ++armyIndex)
		{
			var formations = armies[armyIndex].Formations;
			
			for (int formIndex = 0; formIndex < formations.Count; ++formIndex)
			{
				var formation = formations[ formIndex ];
				
				if (formation.HasTrueSight())
				{
					// Compares squared distance with the squared vision range to avoid a square
					// root; a range of 10 gives a threshold of 100.
					float sqrRadius = formation.PConfig.GetVisionRange();
					sqrRadius *= sqrRadius;
				
					if ((formation.GetPosition() - this.transform.position).sqrMagnitude <= sqrRadius)
					{
						// Stops at the first formation with true sight within range; any one such
						// formation is enough.
						return true;
					}
				}
			}
		}
		
		return false;
	}
    
    /// <summary>
    /// Viewport point where the timer was last placed; Vector3.zero means "not placed" after
    /// HideTimer.
    /// </summary>
    Vector3 _previousPos = Vector3.zero;
}
