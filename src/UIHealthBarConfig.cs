/*
 * Backs a unit's floating health bar: health and morale sliders, cost and name labels, a class
 * icon, floating HUD text, a pool of timer sliders, evenly spaced health separators, an action
 * button and a combat damage readout. Awake caches every component, initializes each TimerUI and
 * hides the damage icon, so every inspector reference must be set. Callers find a free timer
 * through GetUnusedTimer and drive it with OnCurrentValueChanged. SetMaxHealth creates or reuses
 * separator objects kept in a list and shows only as many as the health value needs.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Serializable so the inspector can list timers on the health bar; each timer is a slot that
/// counts as used while TimerMaxDuration is positive.
/// </summary>
[System.Serializable]
public class TimerUI {

    public GameObject TimerObject;
    public UISlider TimerSlider { get; set; }
    public float TimerMaxDuration { get; set; }

    public void Init() {
        TimerSlider = TimerObject.GetComponent<UISlider>();
        // Zero marks the slot free; a positive duration claims it.
        TimerMaxDuration = 0;
        TimerObject.SetActive(false);
    }

    public bool IsUsed() {
        return (TimerMaxDuration > 0);
    }

    public void OnCurrentValueChanged(float currentValue) {
        if (IsUsed() == false) {
            return;
        }
        // A value of zero or less hides the slider but leaves the duration set, so the slot stays
        // claimed.
        if (currentValue <= 0) {
            TimerObject.SetActive(false);
        } else {
            if (TimerObject.activeSelf == false) {
                TimerObject.SetActive(true);
            }
            // Fill is the remaining fraction, e.g. 3 of 12 gives 0.25.
            TimerSlider.value = currentValue / TimerMaxDuration;
        }
    }

    public void SetSliderColor(Color color) {
        TimerSlider.foregroundWidget.color = color;
    }
}

//Test Class
public class SeparatorUIConfig {

    /// <summary>
    /// Holds one separator's transform and object plus the visibility it should have; OnShow
    /// applies Show only when the object's active state differs.
    /// </summary>
    public Transform transform { get; set; }
    public GameObject TheGO;

    public bool Show;

    internal void OnShow() {
        if (TheGO.activeSelf != Show) {
            TheGO.SetActive(Show);
        }
    }
}

public class UIHealthBarConfig : MonoBehaviour {
	
	public GameObject SliderGo;
    public GameObject MoralSliderGo;
	public GameObject CostLabelGo;
    public GameObject ClassIcon;
    public GameObject NameLabelGo;
    public GameObject ForgroundSliderGo;
    public GameObject MoraleForegroundGo;

    public Color SelectedColor;
    public Color OwnerColor;
    public Color TeammateColor;
    public Color EnemyColor;

    public GameObject HUDTextObject;

    public TimerUI[] TimerObjects;

    //test
    List<SeparatorUIConfig> TheSeparatorList = new List<SeparatorUIConfig>();
    /// <summary>
    /// Template copied for each new separator.
    /// </summary>
    public UISprite HealthSeparator;
    //end test
    [SerializeField]
    private UIPlayTween buttonTweener;
    [SerializeField]
    private UISprite buttonSprite;
    [SerializeField]
    private UISprite buttonEffectSprite;
    [SerializeField]
    private UIPlayTween buttonPressEffect;

    public UISprite CombatDamageIcon;
    public UILabel CombatDamageLabel;

    public UISlider TheSlider { get; set; }

    public UISlider TheMoralSlider { get; set; }

    public UILabel TheCostLabel { get; set; }

    public UISprite TheClassIcon { get; set; }

    public UILabel TheNameLabel { get; set; }

    public UISprite TheSlidingSprite { get; set; }

    public UISprite TheMoraleSprite { get; set; }

    public HUDText TheHUDText { get; set; }

    public Transform TheTransform { get; set; }
		
    // Use this for initialization
    void Awake() {
        TheTransform = this.transform;
        TheSlider = SliderGo.GetComponent<UISlider>();
        TheMoralSlider = MoralSliderGo.GetComponent<UISlider>();
        TheCostLabel = CostLabelGo.GetComponent<UILabel>();
        TheClassIcon = ClassIcon.GetComponent<UISprite>();
        TheNameLabel = NameLabelGo.GetComponent<UILabel>();
        TheSlidingSprite = ForgroundSliderGo.GetComponent<UISprite>();

        TheMoraleSprite = MoraleForegroundGo.GetComponent<UISprite>();

        TheUIPanel = this.GetComponent<UIPanel>();
        TheHUDText = HUDTextObject.GetComponent<HUDText>();
        TheHUDText.fontSize = 20;

        // Init fills TimerSlider and frees the slot, so each timer must be initialized before use.
        for (int i = 0; i < TimerObjects.Length; i++) {
            TimerObjects[i].Init();
        }

        CombatDamageIcon.gameObject.SetActive(false);
    }

    public UIPanel TheUIPanel { get; set; }

    /// <summary>
    /// Sets the color of the slider.
    /// </summary>
    /// <param name="type">The type of unit the color is to be changed for.</param>
    public void SetSliderColor(UnitSelectionColor type) {
        // A type with no branch keeps the current color.
        if (type == UnitSelectionColor.SELECTED) {
            TheSlidingSprite.color = SelectedColor;
        }
        else if (type == UnitSelectionColor.OWNER) {
            TheSlidingSprite.color = OwnerColor;
        }
        else if (type == UnitSelectionColor.TEAMMATE) {
            TheSlidingSprite.color = TeammateColor;
        }
        else if (type == UnitSelectionColor.ENEMY) {
            TheSlidingSprite.color = EnemyColor;
        }
    }

    public void SetMoraleColor(Color color) {
        if (TheMoraleSprite.color != color) {
            TheMoraleSprite.color = color;
        }
    }
    /// <summary>
    /// Gets an unused timer.
    /// </summary>
    /// <returns>The unused timer.</returns>
    public TimerUI GetUnusedTimer() {
        // Returns the first free slot in array order, or null when every slot is claimed, so
        // callers must check for null.
        for (int i = 0; i < TimerObjects.Length; ++i) {
            if (TimerObjects[i].IsUsed() == false) {
                return TimerObjects[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Sets the selection.
    /// </summary>
    /// <param name="selected">If set to <c>true</c> selected.</param>
    public void SetSelection(bool selected) {
        UIPlayTween tween = GetComponent<UIPlayTween>();
        UIPanel panel = GetComponent<UIPanel>();
        // Without a UIPlayTween nothing changes, sorting order included; sorting order 70 draws
        // the selected bar above bars left at 0.
        if (tween != null){
            if (selected){
                tween.Play(true);
				panel.sortingOrder = 70;
            }			
            else {
                tween.Play(false);
				panel.sortingOrder = 0;
            }
        }
    }
    public void SetClassIcon(FormationClass formationClass) {

        // Magic uses uig_spell here; a class with no case leaves the icon unchanged.
        switch (formationClass){
        case FormationClass.Melee:
            TheClassIcon.spriteName = "uig_melee";
            break;
        case FormationClass.Range:
            TheClassIcon.spriteName = "uig_range";
            break;
        case FormationClass.Mount:
            TheClassIcon.spriteName = "uig_mount";
            break;
        case FormationClass.Magic:
            TheClassIcon.spriteName = "uig_spell";
            break;
        }
    }
    /// <summary>
    /// Sets the maximum health.
    /// </summary>
    /// <param name="health">Health.</param>
    public void SetMaxHealth(int health) {
        //clear first
        for (int i = 0; i < TheSeparatorList.Count; i++) {
            TheSeparatorList[i].Show = false;
        }

        Bounds bounds = TheSlidingSprite.CalculateBounds();
        // Splitting the bar into health segments takes health - 1 separators, so a health of 1 or
        // less shows none.
        for (int i = 1; i < health; i++) {

            Transform newTransform = null;
            // List index i - 1 holds the i-th separator; a new one is cloned and parented to the
            // sliding sprite only when the list has fewer than i entries.
            if (TheSeparatorList.Count < i) { //new separator needed
                GameObject newCopy = GameUtil.CreateGameObjectByPrefab(HealthSeparator.gameObject);
                GameUtil.AssignChildParent(newCopy, TheSlidingSprite.gameObject);
                newTransform = newCopy.transform;

                SeparatorUIConfig 
                    sc = new SeparatorUIConfig();
                sc.transform = newTransform;
                sc.Show = true;
                sc.TheGO = newCopy;
                TheSeparatorList.Add(sc);
            }
            else { //old separator reused
                newTransform = TheSeparatorList[i - 1].transform;
                TheSeparatorList[i - 1].Show = true;
            }


            newTransform.localScale = Vector3.one;
            // The bar width is split evenly and offset by half the width: for a width of 100 and a
            // health of 4, separators land at -25, 0 and 25.
            float posX = bounds.size.x * i / health - bounds.size.x * 0.5f;
            newTransform.localPosition = new Vector3(posX, 0, 0);

        }

        //handle not showing separators
        for (int i = 0; i < TheSeparatorList.Count; i++) {
            // Visibility is applied in one pass at the end, switching reused and leftover
            // separators on or off.
            TheSeparatorList[i].OnShow();
        }
    }

    public void ShowButton(bool showing) {
        if (showing) {
            if (this.buttonTweener != null) {
                this.buttonTweener.PlayForward();
            }
        }
        else {
            if (this.buttonTweener != null) {
                this.buttonTweener.PlayReverse();
            }      
        }
    }

    public void PlayButtonPressedEffect()
    {
        if (this.buttonPressEffect != null)
        {
            // resetOnPlay makes each press restart the effect from its beginning.
            this.buttonPressEffect.resetOnPlay = true;
            this.buttonPressEffect.PlayForward();
        }
    }

    public void SetButton(UIAtlas atlas, string spriteName) {
        // Both button sprites get the same atlas and sprite, so the effect matches the button.
        this.buttonSprite.atlas = atlas;
        this.buttonSprite.spriteName = spriteName;
        this.buttonEffectSprite.atlas = atlas;
        this.buttonEffectSprite.spriteName = spriteName;
    }

    public void SetCombatDamage(float damage, StatsStatus status = StatsStatus.Normal) {
        // Zero or negative damage hides the icon; positive damage shows it with the value, green
        // for Buff, red for Debuff, white otherwise.
        if (damage <= 0) {
            if (this.CombatDamageIcon.gameObject.activeSelf)
                this.CombatDamageIcon.gameObject.SetActive(false);
        }
        else {
            if (false == this.CombatDamageIcon.gameObject.activeSelf)
                this.CombatDamageIcon.gameObject.SetActive(true);
            this.CombatDamageLabel.text = damage.ToString();
            switch (status) {
                case StatsStatus.Buff:
                    this.CombatDamageLabel.color = Color.green;
                    break;
                case StatsStatus.Debuff:
                    this.CombatDamageLabel.color = Color.red;
                    break;
                default:
                    this.CombatDamageLabel.color = Color.white;
                    break;
            }
        }
    }
}
