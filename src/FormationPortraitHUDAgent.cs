/*
 * Runs one portrait slot of the formation HUD. The constructor builds a hidden portrait from the
 * manager's prefab. Initialize binds the slot to a formation and its HealthProperty and shows it.
 * The manager then calls Update every frame to refresh the health and morale sliders and the
 * formation's orientation color. Select gives control of the bound formation to the client manager
 * and raises OnSelectCallback. When health reaches zero, the agent asks the manager to disable it;
 * that path runs Clear and frees the slot so GetFreePortraitSlot can hand it out again.
 */
using UnityEngine;
using System;

[Serializable]
public class FormationPortraitHUDAgent
{
    private GameObject _potraitObject;
    public TopLeftUnitUIConfig TheTopLeftUnitConfig;

    /// <summary>
    /// Slot position in the manager's agent list. Indices below the manager's GROUP_SIZE belong to
    /// the left group and the rest to the right group. DisablePortraitHUD uses this value to decide
    /// which group count to lower.
    /// </summary>
    private int _index = -1;

    private FormationPropertyConfigurator _formationObject;

    private HealthProperty _healthP;

    /// <summary>
    /// Needs FormationPortraitHUDAgentManager.Singleton to be set, because the prefab comes from
    /// it. The agent starts inactive and its portrait hidden; the manager parents the portrait
    /// under a placeholder after construction.
    /// </summary>
    public FormationPortraitHUDAgent(int index)
    {
        _index = index;
        Active = false;
        GameObject go = GameUtil.CreateGameObjectByPrefab(FormationPortraitHUDAgentManager.Singleton.PortraitObj);
        TheTopLeftUnitConfig = go.GetComponent<TopLeftUnitUIConfig>();
        TheTopLeftUnitConfig.gameObject.SetActive(false);
    }

    public int Index
    {
        get { return _index; }
    }

    /// <summary>
    /// Raised at the end of a successful Select. Clear drops all subscribers, so a reused slot does
    /// not call back into a panel from an earlier formation.
    /// </summary>
    public event Action OnSelectCallback;

    /// <summary>
    /// Set by the manager when it hands out the slot. The atlas and sprite are copied from the
    /// matching controller button, so a health bar can show the same button glyph.
    /// </summary>
    public UIAtlas UISpriteButtonAtlas { get; set; }

    public string UISpriteButtonName { get; set; }

    public bool Active { get; set; }

	public bool Selected { get; set; }

    /// <summary>
    /// Does nothing while the slot is inactive or not yet bound. If the bound formation is already
    /// in control, only the tile selector moves to it. Otherwise the control list is replaced by
    /// this formation alone.
    /// </summary>
    public void Select()
    {
        if (!Active)
        {
            return;
        }

        if (_formationObject == null)
        {
            return;
        }

        if (ClientManager.Singleton.FormationInControl == _formationObject.TheFormation)
        {
            GridManager.Singleton.TileSelector.position = ClientManager.Singleton.FormationInControl.GetPosition();
        }
        else
        {
            ClientManager.Singleton.ClearFormationInControlList();
            ClientManager.Singleton.AddFormationInControl(_formationObject.TheFormation);
            ClientManager.Singleton.FormationInControl = _formationObject.TheFormation;
        }

        Selected = true;

        if (OnSelectCallback != null)
        {
            OnSelectCallback();
        }
    }

	#region public functions
	
		/// <summary>
	/// Sets the value of the bar
	/// </summary>
	public void Update()
	{
        // Active is checked first because _formationObject stays null until Initialize runs.
        if (!Active)
        {
            return;
        }

		// May call DisablePortraitHUD when health is zero, which clears this agent before the
		// death check below runs.
		UpdateFormationHealthPercentage();

        // A dead formation is drawn unselected, and the slot marks itself inactive. The manager's
        // group counts are changed only by DisablePortraitHUD.
        if (_formationObject.IsDead())
        {
            _formationObject.UpdateFormationOrientationColor(false);
            FormationPortraitHUDAgentManager.Singleton.RemoveSelection(this);
            Selected = false;
            Active = false;
        }
        else
        {
            _formationObject.UpdateFormationOrientationColor(Selected);
        }
	}

    /// <summary>
    /// Binds the slot and makes it visible. AddSelection also sets Selected and plays the selection
    /// tweens, so a newly bound portrait starts out highlighted.
    /// </summary>
    public void Initialize(FormationPropertyConfigurator go, HealthProperty healthP)
    {
        _formationObject = go;
        _healthP = healthP;

        Active = true;

        // Set this panel to visible
        TheTopLeftUnitConfig.gameObject.SetActive(true);
        FormationPortraitHUDAgentManager.Singleton.AddSelection(this);

        // Configure the formation icon
        ActorEnum actorType = _formationObject.TheActorType;
        TheTopLeftUnitConfig.ConfigFormation(actorType);

        TheTopLeftUnitConfig.SetIsIllusion(false);

        UpdateName();
    }

    /// <summary>
    /// Hides the portrait and resets the flags so the slot reads as free to GetFreePortraitSlot.
    /// </summary>
    public void Clear()
    {
        Active = false;
        Selected = false;
        TheTopLeftUnitConfig.gameObject.SetActive(false);
        OnSelectCallback = null;
    }

    public void UpdateName()
    {
        TheTopLeftUnitConfig.gameObject.name = "Portrait of " + _formationObject.name;
    }
	#endregion
	#region private functions
	/// <summary>
	/// The health fraction is current over max, clamped at 0; for example, 450 of 600 gives 0.75. A
	/// zero max returns early, so there is no division by zero. Exactly zero health hands the slot
	/// back to the manager instead of drawing an empty bar.
	/// </summary>
	private void UpdateFormationHealthPercentage()
	{
		if (_healthP == null || _healthP.mMaxHealth.Data == 0)
        {
			return;
        }

        float tempHealth = _healthP.mCurrentHealth.Data;

        float val = (tempHealth * 1f) / (Mathf.Max(_healthP.mMaxHealth.Data, 1));
        float percentage = Mathf.Max(val, 0);

        if (percentage == 0)
        {
            FormationPortraitHUDAgentManager.Singleton.DisablePortraitHUD(this);
            return;
        }
        TheTopLeftUnitConfig.TheHealthSlider.value = percentage;

        // Morale is on a 0 to 100 scale, so 65 becomes 0.65 for the slider and the color lookup.
        float morale = _healthP.mMorale.Data / 100f;
        TheTopLeftUnitConfig.TheMoraleSlider.value = morale;
        UpdateMoraleBarColor(morale);
    }

    private void UpdateMoraleBarColor(float currMorale)
    {
        Color temp = ColorUtil.GetMoralColor(currMorale);

        TheTopLeftUnitConfig.TheMoraleSprite.color = temp;
    }
	#endregion
}
