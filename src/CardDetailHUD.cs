/*
 * Shows one card's name, cost, rules text and, for unit cards, attack and health in NGUI labels,
 * reached through a static instance set in Awake. DisplayCard clears the labels, activates the
 * object and refills them from the card content looked up by id. HideCard deactivates the object.
 * FormatSkillText builds the rules text and is static so other code can call it.
 */
using UnityEngine;

public class CardDetailHUD : MonoBehaviour
{
    /// <summary>
    /// Set by Awake, so Singleton is null until this object has awoken, and the last instance to
    /// wake replaces any earlier one.
    /// </summary>
    private static CardDetailHUD _instance;

    [SerializeField]
    UILabel cardName;

    [SerializeField]
    UILabel cardCost;

    [SerializeField]
    UILabel cardDetail;

    [SerializeField]
    UILabel cardStats;

    public static CardDetailHUD Singleton
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// Blanks every assigned label; each null check lets a label stay unassigned in the inspector.
    /// Unity also calls Reset in the editor when the component is reset.
    /// </summary>
    void Reset()
    {
        if (cardName != null)
        {
            cardName.text = string.Empty;
        }


        if (cardCost != null)
        {
            cardCost.text = string.Empty;
        }

        if (cardDetail != null)
        {
            cardDetail.text = string.Empty;
        }

        if (cardStats != null)
        {
            cardStats.text = string.Empty;
        }
    }

    public void DisplayCard(CardInstanceProperty cardToBeDisplayed)
    {
        // A null card leaves the panel untouched, neither cleared nor shown.
        if (cardToBeDisplayed != null)
        {
            Reset();
            if (!gameObject.activeSelf)
                gameObject.SetActive(true);
            CardBase cb = CardObjectManager.Singleton.GetCardContent(cardToBeDisplayed.mCardId.Data);
            if (cardName != null)
            {
                cardName.text = cb.CardName;
            }

            if (cardCost != null)
            {
                cardCost.text = cb.CardCost.ToString();
            }

            // Built before the unit branch so both card kinds get rules text; only unit cards get
            // a stats line, and others have it blanked.
            string skillText = FormatSkillText(cb);
            if (cb.TheCardType == CardType.Unit)
            {
                FormationUnitStat stat = FormationDataMB.Singleton.GetFormationStat(cb.TheUnitType);
                if (cardStats != null)
                {
                    cardStats.text = "Attack: " + stat.AttackDamage + "\n Health: " + stat.Health;
                }
            }
            else
            {
                if (cardStats != null)
                {
                    cardStats.text = string.Empty;
                }
            }

            if (cardDetail != null)
            {
                cardDetail.text = skillText;
            }
        }
    }

    public void HideCard()
    {
        if (gameObject.activeSelf)
            gameObject.SetActive(false);
    }

    /// <summary>
    /// Text uses NGUI color markup, where [RRGGBB] starts a color and [-] ends it. For a unit card,
    /// one paragraph per trait is added in a fixed order, each ending in a blank line, then the
    /// passive skill. For example, a unit with Flying and Bulwark gives those two paragraphs
    /// followed by the passive. A unit with no formation skill yields an empty string, and any
    /// other card returns its description.
    /// </summary>
    public static string FormatSkillText(CardBase cb)
    {
        string ret = string.Empty;
        if (cb.TheCardType == CardType.Unit)
        {
            FormationUnitStat stat = FormationDataMB.Singleton.GetFormationStat(cb.TheUnitType);
            FormationSkill colorSkill = SkillManager.Singleton.GetFormationSkill(cb.TheUnitType);
            if (colorSkill != null)
            {
                ret = (stat.TheTraits.HasFlying) ? "[CC6600]Flying[-] (Unaffected by terrain penalty and does not trigger [CC6600]Traps[-])\n\n" : string.Empty;
                ret = (stat.TheTraits.HasConvert) ? ret + "[CC6600]Convert[-] (Recover 1 member for every hostile member killed)\n\n" : ret;
                ret += (stat.TheTraits.IsUndead) ? "[CC6600]Undead[-] (Immune to morale effects and decreases morale of units engaged in melee by [00FF00]1[-] every [00FF00]4s[-])\n\n" : string.Empty;
                ret += (stat.TheTraits.IsWolfkin) ? "[CC6600]Wolfkin[-] ([00FF00]+1/+0[-] for every other [CC6600]Wolfkin[-] you control on the battlefield)\n\n" : string.Empty;
                ret += (stat.TheTraits.HasBulwark) ? "[CC6600]Bulwark[-] ([00FF00]-35%[-] damage received when attack from front)\n\n" : string.Empty;
                ret += (stat.TheTraits.HasDivine) ? "[CC6600]Divine[-] ([00FF00]-50%[-] damage received from spells, and [00FF00]50%[-] reduced morale penalty)\n\n" : string.Empty;

                if (colorSkill.PassiveSkill != null)
                {
                    SkillConfiguration passiveSkillConfig =
                        colorSkill.PassiveSkill.GetComponent(typeof(SkillConfiguration)) as SkillConfiguration;

                    // With a name, the passive reads "Name(Description)" with the name in orange;
                    // without one, only the description is added.
                    if (passiveSkillConfig.Name != null && passiveSkillConfig.Name != string.Empty)
                    {
                        ret = ret + "[CC6600]" + passiveSkillConfig.Name + "[-]";
                        ret = ret + "(" + passiveSkillConfig.Description + ")";
                    }
                    else
                    {
                        ret += passiveSkillConfig.Description;
                    }
                }
            }
        }
        else
        {
            ret = cb.CardDescription;

        }

        return ret;
    }
}
