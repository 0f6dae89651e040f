/*
 * Keeps a floating info panel above a target and mirrors the target's HealthProperty. The panel
 * shows health, morale, name, supply, class icon and combat text. The constructor takes a panel
 * from the static InfoPanelDeadPool or instantiates the prefab, colors it, and hooks the linked
 * portrait's OnSelectCallback to a button effect. Update, called every frame, projects the target
 * into the viewport, places the panel there or hides it, and refreshes health. When health reaches
 * zero, RecycleMe hides the panel and returns it to the pool, after which _infoPanel is null and
 * later updates stop early.
 */
using UnityEngine;
using System.Collections.Generic;
#pragma warning disable 
public class HealthAgent
{
    private GameObject _infoPanel;
    public UIHealthBarConfig TheBarConfig { get; set; }

    private GameObject targetObject;
    private Transform _targetTransform;

    private HealthProperty _healthP;

    /// <summary>
    /// Last viewport position used for placement. Update skips repositioning while it is unchanged,
    /// and it is zeroed while the panel is hidden, so showing the panel again forces placement.
    /// </summary>
    private Vector3 _previousPos = Vector3.zero;

    private FormationMemSpawner TheMemSpawner;

    private FormationPortraitHUDAgent portraitRef;

    private bool IsPanelVisible = true;

    /// <summary>
    /// Order matters: CreateInfoPanel sets TheBarConfig, which SetupColor and the label setup below
    /// depend on. The name, class icon and supply are filled only when the target has a
    /// FormationMemSpawner.
    /// </summary>
    public HealthAgent(GameObject go, HealthProperty _healthP, FormationPortraitHUDAgent portrait)
    {
        this._healthP = _healthP;
        targetObject = go;
        _targetTransform = targetObject.transform;
        this.portraitRef = portrait;

        this.TheMemSpawner = go.GetComponent(typeof(FormationMemSpawner)) as FormationMemSpawner;

        CreateInfoPanel(_healthP);
        SetupColor();
        if (TheMemSpawner != null)
        {
            ActorEnum formationType = TheMemSpawner.TheFpc.TheActorType;
            this.TheBarConfig.TheNameLabel.text = StringUtil.ActorEnumToString(formationType);
            this.TheBarConfig.TheCostLabel.text = "?";
            this.TheBarConfig.SetClassIcon(TheMemSpawner.TheFpc.TheFormationStats.FormationType);

            if (TheMemSpawner.TheFpc.TheSupplyP != null)
            {
                UpdateSupply(TheMemSpawner.TheFpc.TheSupplyP.mSupply.Data);
            }
            else
            {
                Debug.LogError(" WHYTheMemSpawner.TheFpc.SummonCardTask = null ");
            }
        }

        if (GameUtil.IsClient())
        {
            OnNameUpdate();
        }
    }

    #region public functions

    /// <summary>
    /// Creates the INfo panel and initializes all properties and elements of the panel
    /// </summary>
    public static List<GameObject> InfoPanelDeadPool = new List<GameObject>();
    /// <summary>
    /// Reuses the oldest pooled panel (index 0) before instantiating a new one. Position and scale
    /// are reset because a pooled panel keeps the off-screen position RecycleMe gave it.
    /// </summary>
    private void CreateInfoPanel(HealthProperty _healthP)
    {
        if (InfoPanelDeadPool.Count > 0)
        {
            _infoPanel = InfoPanelDeadPool[0];
            InfoPanelDeadPool.RemoveAt(0);
        }
        else
        {
            _infoPanel = GameUtil.CreateGameObjectByPrefabPath("ClientSide/UI/EntityHud");
        }
        GameObject infoPanelLabel = GameUtil.FindObject("Info Panels");
        if (infoPanelLabel != null) GameUtil.AssignChildParent(_infoPanel, infoPanelLabel);
        TheBarConfig = _infoPanel.GetComponent<UIHealthBarConfig>();

        _infoPanel.name = "InfoPanel";
        TheBarConfig.TheTransform.position = Vector3.zero;
        TheBarConfig.TheTransform.localScale = Vector3.one;

        TheBarConfig.TheSlider.value = 1;    // HP always starts at 100%

        if (portraitRef != null)
        {
            TheBarConfig.SetButton(portraitRef.UISpriteButtonAtlas, portraitRef.UISpriteButtonName);
            // The delegate stays subscribed until the portrait's Clear empties the event, and it
            // checks TheBarConfig before using it.
            portraitRef.OnSelectCallback += delegate
            {
                if (TheBarConfig != null)
                {
                    TheBarConfig.PlayButtonPressedEffect();
                }

            };
        }
    }

    private void SetupColor()
    {
		// The label and bar colors are looked up from the target object, once here and again in
		// Update when the controlled formation changes.
		TheBarConfig.TheNameLabel.color = ColorUtil.GetColor(targetObject, ColorTarget.Label);

		Color color = ColorUtil.GetColor(targetObject, ColorTarget.General);
		TheBarConfig.TheSlidingSprite.color = color;
    }
	
	/// <summary>
	/// Formations give a label anchor through the spawner; other targets use their transform
	/// position.
	/// </summary>
	private Vector3 GetTargetPos()
	{
		if (TheMemSpawner != null)
			return TheMemSpawner.GetTargetLabelPos();
		
		return _targetTransform.position;
	}
	
	/// <summary>
	/// Hides by moving the panel far along x rather than disabling its object.
	/// </summary>
	private void HidePanel()
	{
        TheBarConfig.TheTransform.localPosition = new Vector3(-6000000, 0, 0);
	}
    /// <summary>
    /// Updates every frame
    /// </summary>
    public void Update()
    {
		// A hidden panel is pushed off screen every frame, and _previousPos is reset so showing it
		// again forces placement.
		if (IsPanelVisible == false)
		{
			HidePanel();
			_previousPos = Vector3.zero;
			return;
		}
        if (_infoPanel == null)
            return;

        Camera cam = UICamera.mainCamera;
        if (cam == null)
            return;

        Vector3 worldPos = GetTargetPos();
        // Projects with Camera.main but places with the UI camera, turning the world point into a
        // viewport point and then back into UI space.
        Vector3 tempViewportPos = Camera.main.WorldToViewportPoint(worldPos);

        // Health is refreshed before the movement check, so it updates even when the target has
        // not moved. It may recycle the panel, which is why _infoPanel is checked again.
        UpdateFormationHealthPercentage();    // HP's percentage changed due to an attack on the formation

        // Formation instance has gone, but the Info Panel did not dissoconate
        if (_infoPanel == null)
        {
            return;
        }

        if (cam == null || TheBarConfig.gameObject == null || _previousPos == tempViewportPos)
            return;    // Already set so no need to reset

        // Check several flags
        if (tempViewportPos.z > 0.0f && tempViewportPos.x > -0.2f && tempViewportPos.x < 1.2f
            && tempViewportPos.y > -0.2f && tempViewportPos.y < 1.2f)
        {
            _previousPos = tempViewportPos;
            Vector3 pos = cam.ViewportToWorldPoint(tempViewportPos);
            TheBarConfig.TheTransform.position = pos;
            // After placing in world space, the local position has z set to zero and is raised 30
            // units so the panel sits above the target.
            tempViewportPos = TheBarConfig.TheTransform.localPosition;
            tempViewportPos.z = 0;
            TheBarConfig.TheTransform.localPosition = tempViewportPos + new Vector3(0, 30, 0);
		}
		else
		{
			HidePanel();
			return;
		}
        
        // Within one frame after the controlled formation changes, and only for formations of the
        // army in control, the name color is looked up again.
        if(TheMemSpawner != null 
            && ClientManager.Singleton.FormationInControlChangeFrame + 1 >= Time.frameCount
            && ClientManager.Singleton.ArmyInControl == TheMemSpawner.TheFpc.TheFormation.TheArmy)
        {
            TheBarConfig.TheNameLabel.color = ColorUtil.GetColor(targetObject, ColorTarget.Label);
        }
    }

    /// <summary>
    /// Afterward _infoPanel is null, so Update and UpdateFormationHealthPercentage return early.
    /// </summary>
    public void RecycleMe()
    {
        HidePanel();
        InfoPanelDeadPool.Add(_infoPanel);
        _infoPanel = null;
    }

    /// <summary>
    /// The fraction is current over max, clamped at 0; for example, 300 of 1200 gives 0.25. Zero
    /// health recycles the panel. Morale is shown only for formations that are not static, scaled
    /// from 0 to 100. The max health label gets max / 100 cast to int, so 1250 shows 12.
    /// </summary>
    public void UpdateFormationHealthPercentage()
    {
        if (_healthP == null)
        {
            return;
        }

        if (_healthP.mMaxHealth.Data == 0)
        {
            return;
        }

        if (_infoPanel == null)
        {
            return;
        }

        float tempHealth = _healthP.mCurrentHealth.Data;

        float val = (tempHealth * 1f) / (Mathf.Max(_healthP.mMaxHealth.Data, 1));
        float percentage = Mathf.Max(val, 0);

        // Killed
        if (percentage == 0)
        {
            if (TheBarConfig != null)
            {
                if (TheBarConfig.gameObject != null)
                {
                    RecycleMe();
                }
            }
            return;
        }
        
        TheBarConfig.TheSlider.value = percentage;
        
        if (TheMemSpawner != null)
        {
            if (!TheMemSpawner.TheFpc.IsStaticFormation)
            {
                float morale = _healthP.mMorale.Data / 100f;
                UpdateMoraleBarColor(morale);
            }
        }

        //health name merge for total health
        TheBarConfig.SetMaxHealth((int)(_healthP.mMaxHealth.Data / 100));
    }

    public void UpdateColor(UnitSelectionColor color)
    {
        TheBarConfig.SetSliderColor(color);
    }

	internal void OnNameUpdate()
	{
        _infoPanel.name = "InfoPanel " + targetObject.name;
	}

	/// <summary>
	/// Takes effect on the next Update, which hides the panel while this is false.
	/// </summary>
	public void SetPanelActive(bool active)
	{
		IsPanelVisible = active;
	}

    public void UpdateMoraleBarColor(float currMorale)
    {
        TheBarConfig.TheMoralSlider.value = currMorale;
        TheBarConfig.SetMoraleColor(ColorUtil.GetMoralColor(currMorale));
    }

    /// <summary>
    /// Armor-broken messages show in white and other messages in yellow. Nothing shows when GetMsg
    /// returns null.
    /// </summary>
    public void DisplayFeedback(FormationFeedbackProperty feedbackP)
    {
        string msg = FormationCombatFeedback.Singleton.GetMsg(feedbackP);
        if (msg != null)
        {
            if (feedbackP.mCode.Data == (ushort)FormationCombatFeedback.Code.ARMOR_BROKEN)
            {
                TheBarConfig.TheHUDText.Add(msg, Color.white, 1f, false);
            }
            else
            {
                TheBarConfig.TheHUDText.Add(msg, Color.yellow, 1f, false);
            }
        }
    }

    /// <summary>
    /// Gains show in green with a plus sign. Losses show in white, or in red with the final flag
    /// set when critical. Zero shows nothing. The "#" format rounds to a whole number, so 12.6
    /// shows "+13".
    /// </summary>
    public void DisplayHealthFeedback(float health, bool isCritical)
    {
        if (health > 0)
        {
            TheBarConfig.TheHUDText.Add("+" + health.ToString("#"), Color.green, 0.25f, false);
        }
        else if (health < 0)
        {
            if (isCritical)
            {
                TheBarConfig.TheHUDText.Add(health.ToString("#"), Color.red, 0.25f, true);
            }
            else
            {
                TheBarConfig.TheHUDText.Add(health.ToString("#"), Color.white, 0.25f, false);
            }
        }
    }

    /// <summary>
    /// Writes the supply value into the cost label, replacing the "?" set in the constructor.
    /// </summary>
    internal void UpdateSupply(byte p)
    {
        TheBarConfig.TheCostLabel.text = StringUtil.ByteToString(p);
    }
    #endregion
}
#pragma warning restore
