/*
 * Drives one card slot in the NGUI hand: it fills its sprites and labels from a card's CardBase
 * and FormationUnitStat, animates draw, use and selection through UIPlayTween and panel sorting
 * order, and runs a cooldown for reusable champion cards. Start must run before SetCardDisplay,
 * because it builds the rarity arrays that RaritySetup indexes. Use starts the cooldown by storing
 * an end reading on the game clock. Update shows the time left each frame and calls
 * EndChampionCooldown once that reading is reached, and IsAvailable reports false in between.
 */
using UnityEngine;

public class CardSlot : MonoBehaviour
{
    //Card type and class will leave alone for design usage. so you can change it freely.
    #region Card type and card class
    public const string ClassRange = "uig_range";
    public const string ClassMelee = "uig_melee";
    public const string ClassMount = "uig_mount";

    public const string CardTypeSpell = "ucd_card_border_effect";
    public const string CardTypeUnit = "ucd_card_border_unit";

    public const string SpellBorderCommon = "ucd_card_border_effect_common";
    public const string SpellBorderNoncommon = "ucd_card_border_effect";

    public const string CardTypeChampion = "ucd_card_champion_border";
    #endregion

    #region Element Type
    public const string CardBackingTypeSpell = "ucd_card_border_effect";
    public const string CardBackingTypeUnit = "ucd_card_border_unit";

    public const string ElementTypeNeutral = "ucd_card_base_neutral";
    public const string ElementTypeFire = "ucd_card_base_Fire";
    public const string ElementTypeEarth = "ucd_card_base_Earth";
    public const string ElementTypeWater = "ucd_card_base_Water";
    public const string ElementTypeDark = "ucd_card_base_Dark";
    public const string ElementTypeLight = "ucd_card_base_Light";
    public const string ElementTypeGrey = "ucd_card_base_grey";
    public const string SpellElementTypeNeutral = "ucd_card_base_neutral_effect";
    public const string SpellElementTypeFire = "ucd_card_base_Fire_effect";
    public const string SpellElementTypeEarth = "ucd_card_base_Earth_effect";
    public const string SpellElementTypeWater = "ucd_card_base_Water_effect";
    public const string SpellElementTypeDark = "ucd_card_base_Dark_effect";
    public const string SpellElementTypeLight = "ucd_card_base_Light_effect";
    public const string SpellElementTypeGrey = "ucd_card_base_grey";
    #endregion

    #region Card Rarity
    public const string CardRarityRare = "ucd_card_R";
    public const string CardRarityUltraRare = "ucd_card_UR";
    public const string CardRaritySuperRare = "ucd_card_SR";

    public const string CardAvatarBackgroundCommon = "ucd_card_bg_C";
    public const string CardAvatarBackgroundRare = "ucd_card_bg_R";
    public const string CardAvatarBackgroundUltraRare = "ucd_card_bg_UR";
    public const string CardAvatarBackgroundSuperRare = "ucd_card_bg_SR";


    public const string CardSRBorderSpell = "ucd_card_border_effect";
    public const string CardSRBorderUnit = "ucd_card_border_unit";
    #endregion

    #region FOR UIGRID
    /// <summary>
    /// Both are filled in Start: CardRarityList is indexed by rarity minus two, and
    /// CardRarityBackgroundList directly by a rarity from 0 to 4.
    /// </summary>
    string[] CardRarityList;
    string[] CardRarityBackgroundList;
    #endregion

    #region Card visual properties
    [HideInInspector]
    public CardInstanceProperty netCardProperty; //the property of the concrete card
    /// <summary>
    /// Set by SetCardDisplay to the champion flag; only reusable slots go through the cooldown in
    /// Use, Update and IsAvailable.
    /// </summary>
    public bool reusable;
    UIPlayTween cardSlotTween;
    UIPlayTween cardTween;
    UIPanel panel;
    public UISprite CardTypeBorder;
    public UISprite CardAvatar;
    public UISprite CardAvatarBackground;
    public UISprite CardBacking;
    public UISprite CardRaritySprite;
    public UISprite CardRarityWingTop;
    public UISprite CardRarityWingBottom;
    public UISprite CardRarityBorder;
    public UILabel ManaCost;
    public UILabel AttackDamage;
    public UILabel Hitpoint;
    public UISprite ClassType;
    public UISprite AttackDisplay;
    public UISprite HitpointDisplay;
    public UISprite CardTypeDisplay;
    public UISprite ChampionEmblem;
    public GameObject card;

    [SerializeField]
    private UISprite CooldownGraphic;

    [SerializeField]
    private UILabel CooldownTimeLabel;

    /// <summary>
    /// The selected panel gets the higher sorting order, so it draws over its unselected
    /// neighbours.
    /// </summary>
    [SerializeField]
    private int selectedSortingOrder = 100;

    [SerializeField]
    private int unSelectedSortingOrder = 90;

    /// <summary>
    /// Null while no cooldown runs; Use sets it and EndChampionCooldown clears it, so its null
    /// state alone decides availability of a reusable slot.
    /// </summary>
    private float? cooldownEndTime = null;
    /// <summary>
    /// Total cooldown length, used as the fill denominator; it stays -1 until SetCardDisplay copies
    /// CardHandAgent.ChampionCardCooldown in.
    /// </summary>
    private float championCooldownTime = -1;
    /// <summary>
    /// Last whole-second value written to the label, so the text is only rebuilt when that value
    /// changes.
    /// </summary>
    private int lastLabelText;
    #endregion

    // Use this for initialization
    void Start()
    {
        // Tweens and panel are cached here; each later use checks them for null, so a slot without
        // them still works, only without animation.
        cardTween = card.GetComponent<UIPlayTween>();
        cardSlotTween = this.GetComponent<UIPlayTween>();
        panel = this.GetComponent<UIPanel>();

        // The cooldown display starts hidden: empty fill and inactive label.
        if (CooldownGraphic != null)
        {
            CooldownGraphic.fillAmount = 0;
        }

        if (CooldownTimeLabel != null)
        {
            CooldownTimeLabel.gameObject.SetActive(false);
        }

        // Indexes 0 and 1 share the common background, so rarities 0 and 1 look alike behind the
        // avatar.
        CardRarityList = new string[3];
        CardRarityBackgroundList = new string[5];

        CardRarityList[0] = CardRarityRare;
        CardRarityList[1] = CardRarityUltraRare;
        CardRarityList[2] = CardRaritySuperRare;

        CardRarityBackgroundList[0] = CardAvatarBackgroundCommon;
        CardRarityBackgroundList[1] = CardAvatarBackgroundCommon;
        CardRarityBackgroundList[2] = CardAvatarBackgroundRare;
        CardRarityBackgroundList[3] = CardAvatarBackgroundUltraRare;
        CardRarityBackgroundList[4] = CardAvatarBackgroundSuperRare;


    }
    void Update()
    {
        if (reusable && cooldownEndTime != null)
        {
            // cooldownEndTime is the game-clock reading at which the cooldown ends: the clock
            // counts down, so Use sets it 60 below the current reading, and the cooldown ends
            // once the clock has fallen to that reading.
            if (cooldownEndTime.Value >= SystemPropertyConfigurator.Singleton.GetGameTime())
            {
                this.EndChampionCooldown();
            }
            else
            {
                // The time left: the clock counts down to cooldownEndTime, e.g. a reading of 100
                // against an end of 40 leaves 60.
                float? secondsUntilCooldownEnds = SystemPropertyConfigurator.Singleton.GetGameTime() - this.cooldownEndTime;
                // Fill is the time left over championCooldownTime, so the graphic empties as the
                // cooldown runs out.
                CooldownGraphic.fillAmount = secondsUntilCooldownEnds.Value / this.championCooldownTime;
                if (secondsUntilCooldownEnds.Value < 1)
                {
                    // Resetting lastLabelText forces the whole-second label to be rewritten the
                    // next time a second or more is left, as when the next cooldown starts.
                    this.lastLabelText = 0;
                    this.CooldownTimeLabel.text = string.Format("{0:0.00}", 60 * secondsUntilCooldownEnds.Value * 0.01f);
                }
                else
                {
                    // Truncation rounds down to whole seconds, e.g. 59.7 left reads "59 s".
                    int newLabelText = (int)secondsUntilCooldownEnds.Value;
                    if (newLabelText != this.lastLabelText)
                    {
                        this.lastLabelText = newLabelText;
                        CooldownTimeLabel.text = this.lastLabelText + " s";
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears the fill, hides the label and drops the end time, after which IsAvailable is true
    /// again. Update calls it when the clock reaches the end, and it can be called from outside to
    /// cut a cooldown short; with no cooldown running it does nothing.
    /// </summary>
    public void EndChampionCooldown()
    {
        if (this.cooldownEndTime != null)
        {
            this.CooldownGraphic.fillAmount = 0;
            this.CooldownTimeLabel.gameObject.SetActive(false);
            this.cooldownEndTime = null;
        }
    }

    /// <summary>
    /// True for any non-reusable card, and for a reusable one only while no cooldown runs.
    /// </summary>
    public bool IsAvailable()
    {
        bool available = true;
        if (reusable && cooldownEndTime != null)
            available = false;
        return available;
    }

    /// <summary>
    /// A normal card plays its card tween in reverse and succeeds; a champion card starts its
    /// cooldown and succeeds, unless one is already running, in which case it returns false and
    /// nothing changes.
    /// </summary>
    public bool Use()
    {
        bool hasSucceeded = false;
        if (reusable == false)
        {
            if (cardTween != null)
            {
                cardTween.Play(false);
            }
            hasSucceeded = true;
        }
        else if (cooldownEndTime == null)
        {
            // The clock counts down, so the cooldown ends at the reading 60 seconds below now;
            // the fill in Update assumes this 60 equals CardHandAgent.ChampionCardCooldown.
            this.cooldownEndTime = SystemPropertyConfigurator.Singleton.GetGameTime() - 60;
            this.CooldownGraphic.fillAmount = 1;
            this.CooldownTimeLabel.gameObject.SetActive(true);
            hasSucceeded = true;
        }
        else
        {
            return false;
        }

        return hasSucceeded;
    }

    /// <summary>
    /// Raises or lowers the panel's sorting order and plays the slot tween forward when selected,
    /// backward when not; without a panel, nothing happens, the tween included.
    /// </summary>
    public void Select(bool select)
    {
        if (panel != null)
        {
            if (select)
            {
                panel.sortingOrder = this.selectedSortingOrder;
                if (this.cardSlotTween != null)
                {
                    cardSlotTween.Play(true);
                }
            }
            else
            {
                panel.sortingOrder = this.unSelectedSortingOrder;
                if (this.cardSlotTween != null)
                {
                    cardSlotTween.Play(false);
                }
            }
        }
    }

    /// <summary>
    /// Plays the card tween forward and marks the networked card status as in hand; netCardProperty
    /// must be set by SetCardDisplay first.
    /// </summary>
    public void DrawFromDeck()
    {
        if (cardTween != null)
        {
            this.cardTween.Play(true);
        }
        netCardProperty.mCardStatus.Data = (byte)CardStatus.InHand;
    }

    /// <summary>
    /// Keeps the instance for later mana-cost refreshes, draws the static card data, then colors
    /// the cost against the base cost.
    /// </summary>
    public void SetCardDisplay(CardInstanceProperty card)
    {
        this.netCardProperty = card;
        CardBase cardBase = CardObjectManager.Singleton.GetCardContent(netCardProperty.mCardId.Data);
        this.SetCardDisplay(cardBase, card.IsChampionCard());
        this.UpdateManaCost();
    }

    public void SetCardDisplay(CardBase cb, bool isChampion)
    {
        // The formation stat is fetched for every card but only read for unit cards.
        FormationUnitStat formationStat = FormationDataMB.Singleton.GetFormationStat(cb.TheUnitType);
        // Only champion cards become reusable and so get a cooldown instead of being played away.
        this.reusable = isChampion;
        this.championCooldownTime = CardHandAgent.ChampionCardCooldown;

        if (ManaCost != null)
        {
            ManaCost.text = cb.CardCost.ToString();
        }

        if (CardAvatar != null)
        {
            CardAvatar.spriteName = SpriteManager.Singleton.GetInGameCardSpriteName(cb);
        }

        //Card Backing

        if (CardBacking != null)
        {
            // An element outside the six listed leaves the backing sprite from the previous card;
            // the grey constants are not chosen here.
            if (cb.TheCardType == CardType.Unit)
            {
                if (cb.TheCardElement == ElementEnum.Neutral)
                    CardBacking.spriteName = CardSlot.ElementTypeNeutral;
                if (cb.TheCardElement == ElementEnum.Fire)
                    CardBacking.spriteName = CardSlot.ElementTypeFire;
                if (cb.TheCardElement == ElementEnum.Water)
                    CardBacking.spriteName = CardSlot.ElementTypeWater;
                if (cb.TheCardElement == ElementEnum.Earth)
                    CardBacking.spriteName = CardSlot.ElementTypeEarth;
                if (cb.TheCardElement == ElementEnum.Dark)
                    CardBacking.spriteName = CardSlot.ElementTypeDark;
                if (cb.TheCardElement == ElementEnum.Light)
                    CardBacking.spriteName = CardSlot.ElementTypeLight;

            }
            if (cb.TheCardType == CardType.Skill)
            {
                if (cb.TheCardElement == ElementEnum.Neutral)
                    CardBacking.spriteName = CardSlot.SpellElementTypeNeutral;
                if (cb.TheCardElement == ElementEnum.Fire)
                    CardBacking.spriteName = CardSlot.SpellElementTypeFire;
                if (cb.TheCardElement == ElementEnum.Water)
                    CardBacking.spriteName = CardSlot.SpellElementTypeWater;
                if (cb.TheCardElement == ElementEnum.Earth)
                    CardBacking.spriteName = CardSlot.SpellElementTypeEarth;
                if (cb.TheCardElement == ElementEnum.Dark)
                    CardBacking.spriteName = CardSlot.SpellElementTypeDark;
                if (cb.TheCardElement == ElementEnum.Light)
                    CardBacking.spriteName = CardSlot.SpellElementTypeLight;
            }
        }

        // RaritySetup decides whether CardTypeBorder is shown; the unit block below only sets its
        // sprite name, so a unit card of rarity 0 keeps its border hidden.
        RaritySetup(cb);

        if (cb.TheCardType == CardType.Unit)
        {
            if (CardTypeBorder != null)
            {
                CardTypeBorder.spriteName = CardSlot.CardTypeUnit;
                if (isChampion)
                {
                    // ChampionEmblem is turned on for champion cards and off for other unit cards.
                    this.ChampionEmblem.gameObject.SetActive(true);
                }
                else if (this.ChampionEmblem != null)
                {
                    this.ChampionEmblem.gameObject.SetActive(false);
                }
            }

            if (AttackDamage != null)
            {
                AttackDamage.text = formationStat.AttackDamage.ToString();
            }

            if (Hitpoint != null)
            {
                Hitpoint.text = formationStat.Health.ToString();
            }

            if (ClassType != null)
            {
                // A formation class outside these three leaves the previous class icon in place.
                if (formationStat.FormationType == FormationClass.MeleeHuman)
                {
                    ClassType.spriteName = CardSlot.ClassMelee;
                }

                if (formationStat.FormationType == FormationClass.Mount)
                {
                    ClassType.spriteName = CardSlot.ClassMount;
                }

                if (formationStat.FormationType == FormationClass.Range)
                {
                    ClassType.spriteName = CardSlot.ClassRange;
                }

            }

            if (AttackDisplay != null)
            {
                this.AttackDisplay.gameObject.SetActive(true);
            }

            if (HitpointDisplay != null)
            {
                this.HitpointDisplay.gameObject.SetActive(true);
            }

            if (CardTypeDisplay != null)
            {
                this.CardTypeDisplay.gameObject.SetActive(true); ;
            }
        }
        
        // Skill cards hide the attack, hit point and type displays, and unit cards above turn them
        // back on, so a refilled slot shows the right set.
        if (cb.TheCardType == CardType.Skill)
        {
            if (AttackDisplay != null)
            {
                this.AttackDisplay.gameObject.SetActive(false);
            }
            
            if (HitpointDisplay != null)
            {
                this.HitpointDisplay.gameObject.SetActive(false);
            }
            
            if (CardTypeDisplay != null)
            {
                this.CardTypeDisplay.gameObject.SetActive(false);
            }
        }

    }

    //Card Rarity UIGrid Handler
    void RaritySetup(CardBase cb)
    {
        // Starts from the common look with every decoration hidden, then adds pieces by rarity
        // number: 1 shows the type border, 2 and up add the rarity sprite and top wing, 3 and up
        // the bottom wing, 4 and up the rarity border. E.g. rarity 3 gives the UR background, the
        // CardRarityList[1] sprite and both wings, but no rarity border. The arrays built in Start
        // limit the rarity to 0 to 4.
        int rarityNumber = (int)cb.TheRarity;

        //Setup Common Card.
        this.CardAvatarBackground.spriteName = CardRarityBackgroundList[rarityNumber];
        this.CardRarityBorder.gameObject.SetActive(false);
        this.CardRaritySprite.gameObject.SetActive(false);
        this.CardRarityWingTop.gameObject.SetActive(false);
        this.CardRarityWingBottom.gameObject.SetActive(false);
        this.CardTypeBorder.gameObject.SetActive(false);

        // At rarity 0 only skill cards show a border, the common spell one; unit cards keep it
        // hidden.
        if (rarityNumber < 1 && cb.TheCardType == CardType.Skill)
        {
            this.CardTypeBorder.gameObject.SetActive(true);
            this.CardTypeBorder.spriteName = CardSlot.SpellBorderCommon;
        }

        if (rarityNumber == 1)
        {
            this.CardTypeBorder.gameObject.SetActive(true);
            if (cb.TheCardType == CardType.Unit)
            {
                this.CardTypeBorder.spriteName = CardSlot.CardTypeUnit;
            }
            if (cb.TheCardType == CardType.Skill)
            {
                this.CardTypeBorder.spriteName = CardSlot.CardTypeSpell;
            }
        }

        if (rarityNumber > 1)
        {
            this.CardTypeBorder.gameObject.SetActive(true);
            if (cb.TheCardType == CardType.Unit)
            {
                this.CardTypeBorder.spriteName = CardSlot.CardTypeUnit;
            }
            if (cb.TheCardType == CardType.Skill)
            {
                this.CardTypeBorder.spriteName = CardSlot.CardTypeSpell;
            }

            // Offset by two because rarities 2, 3 and 4 map to R, UR and SR, e.g. rarity 4 reads
            // CardRarityList[2].
            this.CardRaritySprite.spriteName = CardRarityList[rarityNumber - 2];
            this.CardRaritySprite.gameObject.SetActive(true);
            this.CardRarityWingTop.gameObject.SetActive(true);
        }

        //Setup Double Rarity Decoration
        if (rarityNumber > 2)
        {
            this.CardRarityWingBottom.gameObject.SetActive(true);
        }

        //Setup SR Card Background behind the card
        if (rarityNumber > 3)
        {
            this.CardRarityBorder.gameObject.SetActive(true);
            if (cb.TheCardType == CardType.Unit)
            {
                this.CardRarityBorder.spriteName = CardSlot.CardSRBorderUnit;
            }
            if (cb.TheCardType == CardType.Skill)
            {
                this.CardRarityBorder.spriteName = CardSlot.CardSRBorderSpell;
            }
        }

    }

    /// <summary>
    /// Compares the instance's live cost with the card's base cost: a lower live cost is wrapped in
    /// one NGUI color tag, a higher one in another, and an equal one is shown plain; "[-]" closes
    /// the tag.
    /// </summary>
    public void UpdateManaCost()
    {
        if (this.netCardProperty == null)
        {
            UnityEngine.Debug.LogError("Why NetCard Property == null?");
        }
        CardBase card = CardObjectManager.Singleton.GetCardContent(this.netCardProperty.mCardId.Data);
        if (card.CardCost > this.netCardProperty.mCardCost.Data)
        {
            this.ManaCost.text = "[00ff00]" + this.netCardProperty.mCardCost.Data.ToString() + "[-]";
        }
        else if (card.CardCost < this.netCardProperty.mCardCost.Data)
        {
            this.ManaCost.text = "[ff0000]" + this.netCardProperty.mCardCost.Data.ToString() + "[-]";
        }
        else
        {
            this.ManaCost.text = this.netCardProperty.mCardCost.Data.ToString();
        }
    }
}
