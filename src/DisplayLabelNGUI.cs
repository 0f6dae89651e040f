/*
 * Shows card and formation details in NGUI labels and registers itself as MessageCenter's display.
 * ShowCardDescription resets the cached title, body, stats and cost through Init. It fills them
 * directly, or through ShowFormationDescription for unit cards, then copies whatever is present
 * into the labels.
 */
using UnityEngine;
using System.Collections.Generic;

public class DisplayLabelNGUI : MonoBehaviour, IDisplayUI
{
    private const string _gemCostTitle = "Gem Cost";
    string DisplayMsg;
    string _titleMsg;    
    float _gemCostAmount;
    string _statsMsg;

    private int ScreenHeight;


    /// <summary>
    /// Values double as indexes into AllLabels, so the child labels must be found in this order:
    /// content, title, cost, bottom.
    /// </summary>
    private enum DisplayLabelEnum
    {
        CardContent,
        CardTitle,
        CardCost,
        CardBtm,
    }

    private List<UILabel> AllLabels = new List<UILabel>();

    /// <summary>
    /// Registers as soon as the object is built; Awake registers again, and SetDisplayUI just
    /// replaces the stored display.
    /// </summary>
    public DisplayLabelNGUI()
    {
        MessageCenter.Singleton.SetDisplayUI(this);
    }  

    void Awake()
    {

        // AllLabels starts empty, so list index i matches component i; every label gets an outline
        // effect.
        Component[] components = GetComponentsInChildren(typeof(UILabel));
        for (int i = 0; i < components.Length; i++)
        {
            AllLabels.Add(components[i] as UILabel);
            AllLabels[i].effectStyle = UILabel.Effect.Outline;
        }

        MessageCenter.Singleton.SetDisplayUI(this);
        this.gameObject.SetActive(false);
    }
    public void ShowCardDescription(CardBase cb)
    {
        if (cb == null)
        {
            GameUtil.SetActive(this.gameObject, false);
            return;
        }

        // Clearing every label first keeps a previous card's text out of labels the new card
        // leaves unset.
        for (int i = 0; i < AllLabels.Count; i++)
            AllLabels[i].text = string.Empty;

        // On the PS4 build only the title, as "id.name", and the cost are cached, and the method
        // returns before any label is written.
        if (GameUtil.TheApplication == ApplicationEnum.SonyPS4GamePlay)
        {
            Init();
            _titleMsg = cb.CardId.ToString() + "." + cb.CardName;
            _gemCostAmount = cb.CardCost;
            return;
        }

        if (cb.TheCardType == CardType.Unit)
        {
            ShowFormationDescription(cb.TheUnitType);
        }
        else
        {

            Init();
            _titleMsg = cb.CardName;
            DisplayMsg = cb.CardDescription;
        }

        _gemCostAmount = cb.CardCost;

        // The cost label is always written; the other labels are written only when their cached
        // text is present.
        AllLabels[(int)DisplayLabelEnum.CardCost].text = GameUtil.ToString(_gemCostAmount);
        if (_titleMsg != null)
        {
            AllLabels[(int)DisplayLabelEnum.CardTitle].text = "[99ff00]" + _titleMsg + "[-]";
        }
        if (DisplayMsg != null && DisplayMsg != string.Empty)
        {
            AllLabels[(int)DisplayLabelEnum.CardContent].text = DisplayMsg;
        }

        if (_statsMsg != null && _statsMsg != string.Empty)
        {
            AllLabels[(int)DisplayLabelEnum.CardBtm].text = _statsMsg;
        }
       
    }

    public void ShowFormationDescription(ActorEnum formationActor)
    {
        GameUtil.SetActive(this.gameObject, true);
        // Side and unknown actors have no formation data: the cache is reset and the component
        // disabled, though the object stays active.
        if (formationActor == ActorEnum.Side || formationActor == ActorEnum.Unknown_Default)
        {
            Init();
            this.enabled = false;
            return;
        }

        Init();

        FormationUnitStat formationStat = FormationDataMB.Singleton.GetFormationStat(formationActor);

        _titleMsg = formationStat.FormationName;
        _statsMsg = GetStatsString(formationStat);

        FormationSkill skill = SkillManager.Singleton.GetFormationSkill(formationActor);
        if (skill != null)
        {

            // Trait paragraphs come first, each ending in a blank line, then the passive skill
            // name on its own line, then its description.
            DisplayMsg = formationStat.TheTraits.HasFlying ? "[CC6600]Flying[-] (Unaffected by terrain penalty and does not trigger [CC6600]Traps[-])\n\n" : string.Empty;
            DisplayMsg += formationStat.TheTraits.HasConvert ? "[CC6600]Convert[-] (Recover 1 member for every hostile member killed)\n\n" : string.Empty;
            DisplayMsg += formationStat.TheTraits.IsUndead ? "[CC6600]Undead[-] (Immune to morale effects and decreases morale of units engaged in melee by [00FF00]1[-] every [00FF00]4s[-])\n\n" : string.Empty;
            DisplayMsg += formationStat.TheTraits.IsWolfkin ? "[CC6600]Wolfkin[-] ([00FF00]+1/+0[-] for every other [CC6600]Wolfkin[-] you control on the battlefield)\n\n" : string.Empty;


            if (skill.PassiveSkill != null)
            {
                SkillConfiguration skillConfig =
                    skill.PassiveSkill.GetComponent(typeof(SkillConfiguration)) as SkillConfiguration;

                if (skillConfig.Name != null && skillConfig.Name != string.Empty)
                {
                    DisplayMsg = DisplayMsg + "[CC6600]" + skillConfig.Name + "[-]" + "\n";   
                }

                DisplayMsg += skillConfig.Description;
            }
        }
    }

    /// <summary>
    /// Attack 12 and health 100 give "Attack: 12" and "Health: 100" on two lines, shown in the
    /// bottom label.
    /// </summary>
    string GetStatsString(FormationUnitStat formationStats)
    {
        string s = "Attack: " + formationStats.AttackDamage;
        s += "\nHealth: " + formationStats.Health;
        return s;
    }

    /// <summary>
    /// A cost of -1 marks it unset, and the nulls make ShowCardDescription skip those labels.
    /// </summary>
    private void Init()
    {
        this.enabled = true;
        _titleMsg = null;
        DisplayMsg = null;
        _gemCostAmount = -1f;
        _statsMsg = null;
    }

    void Update()
    {
    }

    public void OnDisconnect()
    {
        GameUtil.SetActive(this.gameObject, false);
    }

    public void OnConnect()
    {

    }

    public void SetActive(bool v)
    {
        GameUtil.SetActive(this.gameObject, v);
    }


}
