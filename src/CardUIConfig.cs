/*
 * Drives an expanded card view built from NGUI widgets. Awake caches the sprites and labels from
 * assigned GameObjects and hides the selection highlight, and ShowCard fills border, element base,
 * class icon, avatar, stats, name and cost from a CardBase. The highlight is animated by a
 * TweenColor whose value Update copies onto the selection sprite each frame while that sprite is
 * enabled. The static element helpers work on any sprites, and GetRGBColorString gives the same
 * element colors as hex text.
 */
using UnityEngine;

public class CardUIConfig : MonoBehaviour
{

    public GameObject Expand_LabelCostObj;
    public GameObject Expand_LabelHealthObj;
    public GameObject Expand_LabelAttackObj;
    public GameObject Expand_LabelNameObj;

    public UISprite Expand_TypeSprite { get; set; }
    public UISprite Expand_TypeBGSprite { get; set; }
    public GameObject Expand_AvatarObj;
    public GameObject Expand_BoarderObj;
    public UISprite Expand_BoarderSprite { get; set; }
    public GameObject Expand_InBoarderObj;
    public UISprite Expand_InBoarderSprite { get; set; }

    public GameObject Expand_TypeObj;
    public GameObject Expand_TypeBGObj;

    public GameObject AttackBGObj;
    public GameObject HealthBGObj;

    public GameObject SelectionObj;
    private TweenColor _selectionTweenColor;
    private UISprite _selectionSprite;
    // Use this for initialization
    void Awake()
    {
        // Every object referenced below must be assigned in the inspector before Awake and must
        // carry the component fetched from it.
        this.Expand_BoarderSprite = this.Expand_BoarderObj.GetComponent<UISprite>();
        this.Expand_InBoarderSprite = Expand_InBoarderObj.GetComponent<UISprite>();
        this.Expand_TypeSprite = this.Expand_TypeObj.GetComponent<UISprite>();
        this.Expand_TypeBGSprite = this.Expand_TypeBGObj.GetComponent<UISprite>();
        Expand_LabelCostObj.GetComponent<UILabel>().fontSize = 15;
        Expand_LabelHealthObj.GetComponent<UILabel>().fontSize = 15;
        Expand_LabelAttackObj.GetComponent<UILabel>().fontSize = 15;
        Expand_LabelNameObj.GetComponent<UILabel>().fontSize = 15;

        this.TheAvatar = this.Expand_AvatarObj.GetComponent<UISprite>();
        this.Expand_TypeSprite.color = Color.white;
        this.TheCostLabel = this.Expand_LabelCostObj.GetComponent<UILabel>();
        this.TheHealthLabel = this.Expand_LabelHealthObj.GetComponent<UILabel>();
        this.TheHealthBgSprite = this.HealthBGObj.GetComponent<UISprite>();
        this.TheAttackLabel = this.Expand_LabelAttackObj.GetComponent<UILabel>();
        this.TheAttackBgSprite = this.AttackBGObj.GetComponent<UISprite>();

        this.TheNameLabel = this.Expand_LabelNameObj.GetComponent<UILabel>();
        this._selectionTweenColor = this.SelectionObj.GetComponent<TweenColor>();
        this._selectionSprite = this.SelectionObj.GetComponent<UISprite>();
        // The highlight starts off, sprite and tween alike; ShowTweenSelector turns both back on.
        this._selectionSprite.enabled = false;
        this._selectionTweenColor.enabled = false;
    }
    void Update()
    {
        if (this._selectionSprite.enabled)
        {
            this._selectionSprite.color = this._selectionTweenColor.value;
        }
    }

    /// <summary>
    /// Values other than these three leave the border sprite unchanged.
    /// </summary>
    public void UpdateBoarderSprite(CardBoarderEnum cbe)
    {
        if (cbe == CardBoarderEnum.Champion)
        {
            this.Expand_BoarderSprite.spriteName = "uig_card(locked)unit_border";
        }
        else if (cbe == CardBoarderEnum.Unit)
        {
            this.Expand_BoarderSprite.spriteName = "uig_card_border_unit";
        }
        else if (cbe == CardBoarderEnum.Skill)
        {
            this.Expand_BoarderSprite.spriteName = "uig_card_border_effect";
        }
    }

    /// <summary>
    /// Sets t to the element's base sprite and tints tbg with the element color; an element outside
    /// the six leaves both as they were.
    /// </summary>
    public static void UpdateInBoarderSprite(ElementEnum elementEnum, UISprite t, UISprite tbg)
    {
        if (elementEnum == ElementEnum.Water)
        {
            t.spriteName = "uig_card_base_Water";
            tbg.color = new Color(42 / 255.0f, 148 / 255.0f, 215 / 255.0f, 255 / 255.0f);
        }
        else if (elementEnum == ElementEnum.Earth)
        {
            t.spriteName = "uig_card_base_Earth";
            tbg.color = new Color(168 / 255.0f, 227 / 255.0f, 74 / 255.0f, 255 / 255.0f);
        }
        else if (elementEnum == ElementEnum.Light)
        {
            t.spriteName = "uig_card_base_Light";
            tbg.color = new Color(209 / 255.0f, 211 / 255.0f, 27 / 255.0f, 255 / 255.0f);
        }
        else if (elementEnum == ElementEnum.Fire)
        {
            t.spriteName = "uig_card_base_Fire";
            tbg.color = new Color(210 / 255.0f, 26 / 255.0f, 26 / 255.0f, 255 / 255.0f);
        }
        else if (elementEnum == ElementEnum.Dark)
        {
            t.spriteName = "uig_card_base_Dark";
            tbg.color = new Color(126 / 255.0f, 125 / 255.0f, 125 / 255.0f, 255 / 255.0f);
        }
        else if (elementEnum == ElementEnum.Neutral)
        {
            t.spriteName = "uig_card_base_neutral";
            tbg.color = new Color(255 / 255.0f, 255 / 255.0f, 255 / 255.0f, 255 / 255.0f);
        }
    }

    /// <summary>
    /// Hex forms of the tints above, e.g. Water "2A94D7" is 42, 148, 215; any other element gives
    /// null.
    /// </summary>
    public static string GetRGBColorString(ElementEnum elementEnum)
    {
        switch (elementEnum)
        {
            case ElementEnum.Dark: return "7E7D7D";
            case ElementEnum.Earth: return "A8E34A";
            case ElementEnum.Fire: return "D21A1A";
            case ElementEnum.Light: return "D1D31B";
            case ElementEnum.Neutral: return "FFFFFF";
            case ElementEnum.Water: return "2A94D7";
            default: return null;
        }
    }



    private UILabel TheCostLabel;
    private UILabel TheAttackLabel;
    private UILabel TheHealthLabel;
    private UISprite TheAttackBgSprite;
    private UISprite TheHealthBgSprite;
    private UILabel TheNameLabel;
    private UISprite TheAvatar;

    /// <summary>
    /// Uses the in-border sprite for the base and the type background for the tint.
    /// </summary>
    internal void UpdateInBoarderSprite(CardBase cb)
    {
        ElementEnum elementEnum = cb.TheCardElement;
        UpdateInBoarderSprite(elementEnum, Expand_InBoarderSprite, Expand_TypeBGSprite);
    }

    internal void UpdateTypeSprite(FormationClass fc, ActorEnum ae)
    {
        // Building actors take the building icon before the class is looked at; an unmatched class
        // clears the sprite name.
        if (CardBase.IsBuildingActor(ae))
        {
            this.Expand_TypeSprite.spriteName = "uig_building";
        }
        else if (fc == FormationClass.MeleeHuman)
        {
            this.Expand_TypeSprite.spriteName = "uig_melee";
        }
        else if (fc == FormationClass.Mount)
        {
            this.Expand_TypeSprite.spriteName = "uig_mount";
        }
        else if (fc == FormationClass.Range)
        {
            this.Expand_TypeSprite.spriteName = "uig_range";
        }
        else if (fc == FormationClass.Magic)
        {
            this.Expand_TypeSprite.spriteName = "uig_magic";
        }
        else
        {
            this.Expand_TypeSprite.spriteName = string.Empty;
        }

        // These four are shown again because the skill overload hides them by alpha, so a view
        // reused for a unit after a skill gets them back.
        UIUtil.AlphaShowSprite(this.Expand_TypeSprite, true);
        UIUtil.AlphaShowSprite(this.Expand_TypeBGSprite, true);
        UIUtil.AlphaShowSprite(this.TheAttackBgSprite, true);
        UIUtil.AlphaShowSprite(this.TheHealthBgSprite, true);
    }

    internal void UpdateTypeSprite(CardBoarderEnum cbe)
    {
        // Only Skill has an effect; other values leave the sprites as they are.
        if (cbe == CardBoarderEnum.Skill)
        {
            UIUtil.AlphaShowSprite(this.Expand_TypeSprite, false);
            UIUtil.AlphaShowSprite(this.Expand_TypeBGSprite, false);
            UIUtil.AlphaShowSprite(this.TheAttackBgSprite, false);
            UIUtil.AlphaShowSprite(this.TheHealthBgSprite, false);
        }
    }

    internal void ShowCard(CardBase cb, bool isChampion = false)
    {
        // Champion only changes the border, and only for unit cards. Unit cards get a class icon,
        // stats and an 82-pixel avatar; skill cards get a hidden class area, empty stats and a
        // 100-pixel avatar.
        this.UpdateInBoarderSprite(cb);
        if (isChampion && cb.TheCardType == CardType.Unit)
        {
            UpdateBoarderSprite(CardBoarderEnum.Champion);
            FormationUnitStat fus = FormationDataMB.Singleton.GetFormationStat(cb.TheUnitType);
            UpdateTypeSprite(fus.FormationType, cb.TheUnitType);
        }
        else if (cb.TheCardType == CardType.Unit)
        {
            UpdateBoarderSprite(CardBoarderEnum.Unit);
            FormationUnitStat fus = FormationDataMB.Singleton.GetFormationStat(cb.TheUnitType);
            UpdateTypeSprite(fus.FormationType, cb.TheUnitType);
        }
        else
        {
            UpdateBoarderSprite(CardBoarderEnum.Skill);
            this.UpdateTypeSprite(CardBoarderEnum.Skill);
        }

        this.TheAvatar.spriteName = SpriteManager.Singleton.GetInGameCardSpriteName(cb);

        if (cb.TheCardType == CardType.Unit)
        {
            FormationUnitStat stat = FormationDataMB.Singleton.GetFormationStat(cb.TheUnitType);
            this.TheAttackLabel.text = GameUtil.ToString(stat.AttackDamage);
            this.TheHealthLabel.text = GameUtil.ToString(stat.Health);
            this.TheAvatar.width = 82;
            this.TheAvatar.height = 82;
        }
        else
        {
            this.TheAttackLabel.text = string.Empty;
            this.TheHealthLabel.text = string.Empty;
            this.TheAvatar.width = 100;
            this.TheAvatar.height = 100;
        }

        this.TheNameLabel.text = cb.CardName;
        this.TheCostLabel.text = GameUtil.ToString(cb.CardCost);
    }

    internal void ShowTweenSelector(CardInstanceProperty cip)
    {
        if (cip.IsChampionCard())
        {
            this._selectionSprite.spriteName = "uig_card_selector2";
        }
        else
        {
            this._selectionSprite.spriteName = "uig_card_selector";
        }
        // Alpha is reset to 1 because DisableTweenSelector hides the highlight by alpha while
        // leaving the sprite enabled.
        this._selectionSprite.alpha = 1f;
        this._selectionSprite.enabled = true;
        this._selectionTweenColor.enabled = true;
    }
    internal void DisableTweenSelector()
    {
        // Hides by alpha and stops the tween; the sprite itself stays enabled.
        UIUtil.AlphaShowSprite(this._selectionSprite, false);
        this._selectionTweenColor.enabled = false;
    }




}
