/*
 * Fills a card detail panel from a CardBase. Unit cards show their class, stats and a live model
 * render from the card unit gallery camera, while skill cards show a spell sprite and zeroed
 * stats. DisplayCard skips a redraw when the same card object is passed again. DrawCard picks the
 * unit or spell image by setting one image's alpha to 1 and the other's to 0. Start hides both
 * images through Reset and fills the static rarity sprite-name tables once, so every instance
 * shares them.
 */
using System;
using UnityEngine;

public class CardInfoDisplay : MonoBehaviour
{
    [SerializeField]
    private UILabel CardNameLabel;
    [SerializeField]
    private UILabel ManaCostLabel;
    [SerializeField]
    private UILabel ClassTypeLabel;
    [SerializeField]
    private UISprite ClassTypeSprite;
    [SerializeField]
    private UILabel AttackDamageLabel;
    [SerializeField]
    private UILabel HealthLabel;
    [SerializeField]
    private UILabel SquadSizeLabel;
    [SerializeField]
    private UILabel SkillNameLabel;
    [SerializeField]
    private UILabel SkillDescriptionLabel;

    [SerializeField]
    private UISprite SpellCardSprite;
    [SerializeField]
    private UITexture UnitCardTexture;

    [SerializeField]
    private GameObject RarityGroup;
    [SerializeField]
    private UISprite RaritySprite;

    [SerializeField]
    private UILabel UnitFluffStoryLabel;

    /// <summary>
    /// Static, so the first instance's Start fills it and every instance shares it; DrawCard
    /// indexes it by the card's rarity minus Rare.
    /// </summary>
    static string[] CardRarityList;
    static string[] CardRarityBackgroundList;

    /// <summary>
    /// Last card drawn, compared by reference, so passing the same object again does nothing.
    /// </summary>
    private CardBase _previousCard;

    void Start()
    {
        Reset();

        if (CardRarityList == null)
        {
            CardRarityList = new string[3];
            CardRarityList[0] = "ucd_card_R";
            CardRarityList[1] = "ucd_card_UR";
            CardRarityList[2] = "ucd_card_SR";
        }

        if (CardRarityBackgroundList == null)
        {
            CardRarityBackgroundList = new string[5];
            CardRarityBackgroundList[0] = "ucd_card_bg_C";
            CardRarityBackgroundList[1] = "ucd_card_bg_C";
            CardRarityBackgroundList[2] = "ucd_card_bg_R";
            CardRarityBackgroundList[3] = "ucd_card_bg_UR";
            CardRarityBackgroundList[4] = "ucd_card_bg_SR";
        }
    }

    public void DisplayCard(CardBase card)
    {
        if (card == null) return;
        // Reference equality: a different object for the same card is still redrawn.
        if (_previousCard == card) return;
        
        _previousCard = card;
        DrawCard(card);
    }

    void DrawCard(CardBase card)
    {
        if (card == null) return;

        // Stats are fetched for every card, including skill cards, but only the unit branch reads
        // them.
        FormationUnitStat stats = FormationDataMB.Singleton.GetFormationStat(card.TheUnitType);

        CardNameLabel.text = card.CardName;

        ManaCostLabel.text = card.CardCost.ToString();

        // The Unit and Skill checks are separate ifs, so a card of any other type leaves the
        // previous labels and images as they were.
        if (card.TheCardType == CardType.Unit)
        {
            ClassTypeSprite.gameObject.SetActive(true);

            ClassTypeLabel.text = stats.FormationType.ToString();
            if (stats.FormationType == FormationClass.Melee)
                ClassTypeSprite.spriteName = "uig_melee";
            if (stats.FormationType == FormationClass.Mount)
                ClassTypeSprite.spriteName = "uig_mount";
            if (stats.FormationType == FormationClass.Range)
                ClassTypeSprite.spriteName = "uig_range";

            AttackDamageLabel.text = stats.AttackDamage.ToString();
            HealthLabel.text = stats.Health.ToString();
            SquadSizeLabel.text = stats.SquadSize.ToString();

            // The gallery camera's target texture becomes the unit image, so the panel shows
            // whatever model the gallery is currently rendering.
            CardUnitGallery.Singleton.DisplayModel(stats.TheActorType);

            UnitCardTexture.mainTexture = CardUnitGallery.Singleton.unitCamera.targetTexture;

            SpellCardSprite.alpha = 0f;
            UnitCardTexture.alpha = 1f;
        }

        if (card.TheCardType == CardType.Skill)
        {
            ClassTypeSprite.gameObject.SetActive(false);

            ClassTypeLabel.text = "0";
            AttackDamageLabel.text = "0";
            HealthLabel.text = "0";
            SquadSizeLabel.text = "0";

            SpellCardSprite.spriteName = SpriteManager.Singleton.GetInGameCardSpriteName(card);

            SpellCardSprite.alpha = 1f;
            UnitCardTexture.alpha = 0f;
        }

        // Rarities below Rare hide the badge. Otherwise the index is the offset from Rare, so Rare
        // gives 0 and the next rarity up gives 1.
        if (card.TheRarity < CardRarity.Rare) RarityGroup.SetActive(false);
        else
        {
            RarityGroup.SetActive(true);
            RaritySprite.spriteName = CardRarityList[(int)card.TheRarity - (int)CardRarity.Rare];
        }

        UnitFluffStoryLabel.text = CardDetailHUD.FormatSkillText(card);
    }

    /// <summary>
    /// Hides both card images until DrawCard makes one visible; the unit texture stays enabled
    /// because visibility is driven by alpha alone.
    /// </summary>
    void Reset()
    {
        if (UnitCardTexture)
        {
            UnitCardTexture.enabled = true;
            UnitCardTexture.alpha = 0f;
        }
        SpellCardSprite.alpha = 0f;
    }
}
