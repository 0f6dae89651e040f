/*
 * Draws card and formation details with Unity's immediate-mode GUILayout in a fixed-size box
 * pinned to a chosen screen corner. ShowCardDescription and ShowFormationDescription reset the
 * cached fields with Init and then fill them. UpdateUI must run inside a GUI event, where it
 * builds its styles once and draws the cache through DrawGUI. A null field, or a cost of -1, hides
 * its row.
 */
using UnityEngine;

public class InfoDisplayUI : MonoBehaviour, IDisplayUI
{
    private const string _gemCostTitle = "Gem Cost";
    const float WINDOW_MARGIN_X = 10f;
    const float WINDOW_MARGIN_Y = 10f;
    string DisplayMsg;
    string _titleMsg;
    string _formationActiveSkillName;
    string _formationActiveSkillDescription;
    string _formationPassiveSkill;
    float _gemCostAmount;

    Vector2 scrollPosition;
    GUIStyle _titleStyle;
    GUIStyle _tagStyle;

    /// <summary>
    /// Picks the corner; UpdateUI places the box WINDOW_MARGIN_X and WINDOW_MARGIN_Y in from that
    /// corner's edges.
    /// </summary>
    public enum Position
    {
        BottomLeft,
        BottomRight,
        TopLeft,
        TopRight
    }

    public Position position = Position.BottomRight;

    public int maxEntries = 50;
    int windowWidth = 250;
    int windowheight = 300;

    void Awake()
    {
        MessageCenter.Singleton.SetDisplayUI(this);    
    }
       
    void Start()
    {
        enabled = false;
        DisplayMsg = "Refactor Client Formation Code, TODO: Add LifeStatus, DamageTaken, to trace damage taken to make client fake simulation more real.";
    }

    public void UpdateUI()
    {
        // GUI.skin can only be read during a GUI call, so the styles are created here on first use
        // and reused afterwards.
        if (_titleStyle == null)
        {
            _titleStyle = new GUIStyle(GUI.skin.label);
            _titleStyle.fontSize = 16;
            _titleStyle.fontStyle = FontStyle.Bold;
        }

        if (_tagStyle == null)
        {
            _tagStyle = new GUIStyle(GUI.skin.label);
            _tagStyle.fontStyle = FontStyle.Bold;
        }

        var previous = GUI.skin;
        var prevDepth = GUI.depth;
        // Right corners put the box at screen width minus its width and margin, for example 1920 -
        // 250 - 10 = 1660; left corners use the bare margin.
        float boxLeft = position == Position.TopRight || position == Position.BottomRight
            ? Screen.width - windowWidth - WINDOW_MARGIN_X : WINDOW_MARGIN_X;

        float boxTop = position == Position.BottomLeft || position == Position.BottomRight
            ? Screen.height - windowheight - WINDOW_MARGIN_Y : WINDOW_MARGIN_Y;

        GUILayout.BeginArea(new Rect(boxLeft, boxTop, windowWidth, windowheight));
        DrawGUI();
        GUILayout.EndArea();
        // Restores the skin and depth so later drawing in the same GUI event is unaffected.
        GUI.skin = previous;
        GUI.depth = prevDepth;
    }

    private void DrawGUI()
    {
        scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUI.skin.box);
        GUILayout.BeginVertical();

        if (_titleMsg != null)
        {
            GUILayout.Label(_titleMsg, _titleStyle);
        }
        if (DisplayMsg != null)
        {
            GUILayout.Label(DisplayMsg);
        }

        // The active skill name sits in a bold column at least 65 pixels wide, with its
        // description beside it.
        if (_formationActiveSkillName != null)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(_formationActiveSkillName, _tagStyle, GUILayout.MinWidth(65));
            GUILayout.Label(_formationActiveSkillDescription);

            GUILayout.EndHorizontal();
        }

        if (_formationPassiveSkill != null)
        {
            GUILayout.Label(_formationPassiveSkill, _tagStyle);
        }

        // Init sets the cost to -1, so this row appears only after a cost is assigned.
        if (_gemCostAmount != -1f)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(_gemCostTitle, _tagStyle);
            GUILayout.Label(GameUtil.ToString(_gemCostAmount));
            GUILayout.EndHorizontal();
        }

        GUILayout.EndVertical();
        GUILayout.EndScrollView();
    }

    public void ShowCardDescription(CardBase cb)
    {
        if (cb == null)
        {
            enabled = false;
            return;
        }

        if (GameUtil.TheApplication == ApplicationEnum.SonyPS4GamePlay)
        {
            Init();
            _titleMsg = cb.CardId.ToString() + "." + cb.CardName;
            _gemCostAmount = cb.CardCost;
            return;
        }

        if (cb.TheCardType == CardType.Unit)
        {
            // A unit card's actor type comes from the summon effect on its skill object.
            GameObject effectSummonObj = cb.CardSkill;
            if (effectSummonObj != null)
            {
                EFFECT_SUMMON_UNIT effectSummon = effectSummonObj.GetComponent(typeof(EFFECT_SUMMON_UNIT)) as EFFECT_SUMMON_UNIT;
                if (effectSummon != null)
                {
                    ShowFormationDescription(effectSummon.ActorType);
                }
            }
        }
        else
        {

            Init();
            _titleMsg = cb.CardName;
            DisplayMsg = cb.CardDescription;
        }

        // Set after the branch, so both unit and other cards show their cost.
        _gemCostAmount = cb.CardCost;
    }

    public void ShowFormationDescription(ActorEnum formationActor)
    {
        // Side and unknown actors have no formation data, so the window is hidden instead.
        if (formationActor == ActorEnum.Side || formationActor == ActorEnum.Unknown_Default)
        {
            enabled = false;
            return;
        }

        Init();

        FormationUnitStat statInfo = FormationDataMB.Singleton.GetFormationStat(formationActor);

        _titleMsg = statInfo.FormationName;
        DisplayMsg = GetStatsString(statInfo);

        FormationSkill skill = SkillManager.Singleton.GetFormationSkill(formationActor);
        if (skill != null)
        {

            if (skill.ActiveSkill != null)
            {

                SkillConfiguration skillConfig = skill.ActiveSkill.GetComponent(typeof(SkillConfiguration)) as SkillConfiguration;

                _formationActiveSkillName = skillConfig.Name;
                _formationActiveSkillDescription = skillConfig.Description;
            }

            if (skill.PassiveSkill != null)
            {
                // With a passive skill, the line is the skill name, preceded by "Flying, " for
                // flying units; without one, it is "Flying" or empty.
                _formationPassiveSkill = statInfo.TheTraits.HasFlying ? "Flying, " : string.Empty;
                SkillConfiguration skillConfig =
                    skill.PassiveSkill.GetComponent(typeof(SkillConfiguration)) as SkillConfiguration;

                _formationPassiveSkill += skillConfig.Name;
            }
            else
            {
                _formationPassiveSkill = statInfo.TheTraits.HasFlying ? "Flying" : string.Empty;
            }
        }
        else
        {
            Debug.LogError("FIXME Later: Formation Skill Not Ready " + formationActor);
        }
    }

    string GetStatsString(FormationUnitStat formationStats)
    {
        string s = null;
        s = "Attack: " + formationStats.AttackDamage;
        s += "\nHealth: " + formationStats.Health;
        
        return s;
    }

    private void Init()
    {
        // A very large offset scrolls the view to its end on the next draw.
        scrollPosition.y = float.MaxValue;
        enabled = true;
        _titleMsg = null;
        DisplayMsg = null;
        _formationActiveSkillDescription = null;
        _formationActiveSkillName = null;
        _formationPassiveSkill = null;
        _gemCostAmount = -1f;
    }

    /// <summary>
    /// Disconnecting hides the window by disabling the component; connecting re-enables it.
    /// </summary>
    public void OnDisconnect()
    {
        enabled = false;
    }

    public void OnConnect()
    {
        enabled = true;
    }

    public void SetActive(bool v)
    {
        this.gameObject.SetActive(v);
    }
}
