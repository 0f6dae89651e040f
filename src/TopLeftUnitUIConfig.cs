/*
 * Drives a unit portrait panel: avatar, health and morale sliders, selection sprites, four buff
 * icons, a current-action icon, and an optional class-type icon with an element-colored
 * background. Awake caches the components and resets the display to idle with no buffs. State
 * changes arrive either through UpdateFormationAction and UpdateBuffIcon, or by writing the public
 * TheCurrentAction and TheHpBuffState fields, which Update polls and applies when they change.
 * ConfigFormation fills in the avatar and type visuals for a given actor.
 */
using UnityEngine;

public class TopLeftUnitUIConfig : MonoBehaviour {

	public GameObject HealthSlider;
	public GameObject HealthSprite;
	
	public GameObject MoraleSlider;
	public GameObject MoraleSprite;
	
	public GameObject AvatarGo;
	public GameObject SelectionGo;
	public GameObject SelectionGlowGo;

    public GameObject HPBuffObj;
    public GameObject MoralBuffObj;
    public GameObject AttackBuffObj;
    public GameObject MoveBuffObj;
    public GameObject SelfActionObj;

    public FormationActionEnum TheCurrentAction;
    /// <summary>
    /// Starts as Range while Awake sets Idle, so the first Update sees a change and refreshes the
    /// action icon once more.
    /// </summary>
    FormationActionEnum TheLastAction = FormationActionEnum.Range;

    public FormationBuffOption TheHpBuffState;
    /// <summary>
    /// The HP buff state Update last applied, compared each frame with TheHpBuffState.
    /// </summary>
    FormationBuffOption TheHpBuffStateLast;

    public UISlider TheHealthSlider { get; set; }

    public UISprite TheHealthSprite { get; set; }

    public UISlider TheMoraleSlider { get; set; }

    public UISprite TheMoraleSprite { get; set; }

    public UISprite TheSelection { get; set; }

    public UISprite TheSelectionGlow { get; set; }

    public UISprite TheAvatarSprite { get; set; }

    public UISprite TheHpBuffSprite { get; set; }

    public UISprite TheMoralBuffSprite { get; set; }

    public UISprite TheAttackBuffSprite { get; set; }

    public UISprite TheMoveBuffSprite { get; set; }

    public UISprite TheSelfActionSprite { get; set; }

    public Transform TheTransform { get; set; }

    //E3
    public GameObject TypeBgObj;
    public GameObject TypeObj;
    UISprite TheTypeSprite;
    UISprite TheBgTypeSprite;

    void Awake() {
        // The type sprites are cached only when both objects are assigned; otherwise both stay
        // null and the type and background setters return early.
        if (TypeObj != null && TypeBgObj != null) {
            TheTypeSprite = TypeObj.GetComponent<UISprite>();
            TheBgTypeSprite = TypeBgObj.GetComponent<UISprite>();
        }
        TheTransform = this.transform;
        TheHealthSlider = HealthSlider.GetComponent<UISlider>();
        TheMoraleSlider = MoraleSlider.GetComponent<UISlider>();
        TheSelection = SelectionGo.GetComponent<UISprite>();
        TheSelectionGlow = SelectionGlowGo.GetComponent<UISprite>();

        TheHealthSprite = HealthSprite.GetComponent<UISprite>();
        TheMoraleSprite = MoraleSprite.GetComponent<UISprite>();
        TheAvatarSprite = AvatarGo.GetComponent<UISprite>();
        TheUIPanel = this.GetComponent<UIPanel>();

        TheHpBuffSprite = HPBuffObj.GetComponent<UISprite>();
        TheMoralBuffSprite = MoralBuffObj.GetComponent<UISprite>();
        TheAttackBuffSprite = AttackBuffObj.GetComponent<UISprite>();
        TheMoveBuffSprite = MoveBuffObj.GetComponent<UISprite>();
        TheSelfActionSprite = SelfActionObj.GetComponent<UISprite>();

        // These calls write to the sprites, so they run only after every sprite is cached.
        UpdateFormationAction(FormationActionEnum.Idle);
        UpdateBuffIcon(FormationBuffEnum.HP, FormationBuffOption.NoBuff);
        UpdateBuffIcon(FormationBuffEnum.Attack, FormationBuffOption.NoBuff);
        UpdateBuffIcon(FormationBuffEnum.Moral, FormationBuffOption.NoBuff);
        UpdateBuffIcon(FormationBuffEnum.Move, FormationBuffOption.NoBuff);

        TheHealthSprite.color = Color.green;
        TheMoraleSprite.color = Color.red;
    }
	
    private void HandleBuff(UISprite us, FormationBuffOption fbo) {
        // NoBuff hides the icon through alpha; UpBuff tints it green and any other option tints it
        // red.
        if(fbo == FormationBuffOption.NoBuff) {
            UIUtil.AlphaShowSprite(us, false);
        }
        else {
            UIUtil.AlphaShowSprite(us, true);
            if (fbo == FormationBuffOption.UpBuff) {
                us.color = Color.green;
            }
            else {
                us.color = Color.red;
            }
        }
    }
    //E3
    public void UpdateBuffIcon(FormationBuffEnum fbe, FormationBuffOption fbo) {
        // A buff kind outside these four is ignored.
        if(fbe == FormationBuffEnum.HP) {
            HandleBuff(TheHpBuffSprite, fbo);
        }
        else if(fbe == FormationBuffEnum.Attack) {
            HandleBuff(TheAttackBuffSprite, fbo);

        }
        else if(fbe == FormationBuffEnum.Moral) {
            HandleBuff(TheMoralBuffSprite, fbo);

        }
        else if(fbe == FormationBuffEnum.Move) {
            HandleBuff(TheMoveBuffSprite, fbo);

        }
    }

    public void UpdateFormationAction(FormationActionEnum fae) {
        // The action is applied at once here; Update applies it once more later, because
        // TheLastAction changes only in Update.
        TheCurrentAction = fae;
        HandleSelfAction();
    }

    private void HandleSelfAction() {
        if (TheCurrentAction == FormationActionEnum.Idle) {
            UIUtil.AlphaShowSprite(TheSelfActionSprite, false);
        }
        else {
            UIUtil.AlphaShowSprite(TheSelfActionSprite, true);
            TheSelfActionSprite.spriteName =
                SpriteManager.Singleton.GetPortraitActionSprite(TheCurrentAction);
        }
    }

	public UIPanel TheUIPanel{ get; set; }

	public void Update () {
        // Polling lets callers or the inspector set the public fields directly; the icons refresh
        // only when a value differs from the last one seen.
        if(TheCurrentAction != TheLastAction) {
            TheLastAction = TheCurrentAction;
            HandleSelfAction();
        }
        if(TheHpBuffStateLast != TheHpBuffState) {
            TheHpBuffStateLast = TheHpBuffState;
            UpdateBuffIcon(FormationBuffEnum.HP, TheHpBuffState);
        }
	}



	//E3
	internal void ConfigFormation (ActorEnum ae)
	{
		//this is a gemstone
		if (ae == ActorEnum.Actor_Invalid || CardBase.IsBuildingActor (ae)) {
			// Invalid actors and buildings hide the whole panel and skip the rest, so no stat
			// lookup happens for them.
			gameObject.SetActive (false);
			return;
		} else {
			//put it back on, for sure...
			if(!gameObject.activeSelf){
				gameObject.SetActive(true);
			}
		}
		
		TheAvatarSprite.spriteName = SpriteManager.Singleton.GetPortraitIcon (ae);
		// The type icon and the background color both come from the actor's formation stats.
		FormationUnitStat fus = FormationDataMB.Singleton.GetFormationStat (ae);
		UpdateTypeSprite (fus.FormationType, ae);
		SetTypeBGColor (fus.ElementType);
    }

    internal void UpdateTypeSprite(FormationClass fc, ActorEnum ae) {
        if(TheTypeSprite == null) {
            return;
        }
        // A building gets the building icon whatever its class; a class with no branch clears the
        // sprite name.
        if(CardBase.IsBuildingActor(ae)) {
            TheTypeSprite.spriteName = "uig_building";
        }
        else if(fc == FormationClass.Melee) {
            TheTypeSprite.spriteName = "uig_melee";
        }
        else if(fc == FormationClass.Mount) {
            TheTypeSprite.spriteName = "uig_mount";
        }
        else if(fc == FormationClass.Range) {
            TheTypeSprite.spriteName = "uig_range";
        }
        else if(fc == FormationClass.Magic) {
            TheTypeSprite.spriteName = "uig_magic";
        }
        else {
            TheTypeSprite.spriteName = "";
        }
    }

    private void SetTypeBGColor(ElementEnum elementEnum) {
        if (TheBgTypeSprite == null) {
            return;
        }
        // Colors are 0-255 channel values divided by 255, e.g. Water (42, 148, 215) becomes about
        // (0.16, 0.58, 0.84); an element without a branch leaves the color unchanged.
        if(elementEnum == ElementEnum.Water ) {
            TheBgTypeSprite.color = new Color(42f / 255f, 148f / 255f,
                215f / 255f, 1f);
        }
        else if( elementEnum == ElementEnum.Earth) {
            TheBgTypeSprite.color = new Color(168f / 255f, 227f / 255f,
                74f / 255f, 1f);
        }
        else if(elementEnum == ElementEnum.Nature) {
            TheBgTypeSprite.color = new Color(209f / 255f, 211f / 255f,
                27f / 255f, 1f);
        }
        else if( elementEnum == ElementEnum.Fire) {
            TheBgTypeSprite.color = new Color(210f / 255f, 26f / 255f,
                26f / 255f, 1f);
        }
        else if(elementEnum == ElementEnum.Dark) {
            TheBgTypeSprite.color = new Color(126f / 255f, 125f / 255f,
                125f / 255f, 1f);
        }
        else if( elementEnum == ElementEnum.Neutral) {
            TheBgTypeSprite.color = new Color(1, 1, 1, 1f);
        }
    }

	public void SetIsIllusion(bool isIllusion){
		// An illusion gets a cyan avatar tint; any other unit is reset to white.
		if (isIllusion) {
            Debug.Log("IS ILLUSION!!!");
            //super temporary set.
            TheAvatarSprite.color = Color.cyan;
			return;
		} else {
            TheAvatarSprite.color = Color.white;
        }
	}
}
