/*
 * One slot in the team health deduction feed. A slot is free when its stored command's type is 0.
 * ShowDeductionCmd writes a command into the slot, shows the amount in red with a minus sign and
 * an icon chosen by deduction type, and starts a 5-second lifetime. Update counts that lifetime
 * down, fades the slot over the last 2 seconds, then hides it and notifies TheDisplayManager so
 * later entries can move up. CloneItem moves another slot's command and remaining time into this
 * one and hides the source.
 */
using UnityEngine;

public class TeamHealthDeductionConfig : MonoBehaviour {
    public GameObject DeductAmountObj;
    public GameObject LabelBgObj;

    private UILabel _deductLabel;
    private UISprite _iconSprite;
    private UISprite _bgSprite;

    private TeamHealthDeductionCmd _cmdDetails;

    public float LifeTime;

    public TeamHealthDisplayManager TheDisplayManager { get; set; }
    public int TheEntryIdx { get; set; }

    public bool IsFree() {
        // HideMe writes 0 here, so a hidden slot reads as free; a command whose type is 0 also
        // leaves the slot free.
        return _cmdDetails.mDeductType.Data == 0;
    }

    void Awake() {
        // The command object is created once per slot, and every later command is written into it
        // through CopyValue.
        _cmdDetails = new TeamHealthDeductionCmd ();
        _deductLabel = DeductAmountObj.GetComponent<UILabel> ();
        _iconSprite = this.gameObject.GetComponent<UISprite> ();
        _bgSprite = LabelBgObj.GetComponent<UISprite> ();
        // Slots start hidden and free.
        HideMe ();
    }

    void Update() {
        if (LifeTime > 0) {
            LifeTime -= Time.deltaTime;
            // Alpha equals the remaining time divided by 2; for example, 1.5 seconds left gives an
            // alpha of 0.75.
            if (LifeTime < 2f && LifeTime > 0) {
                float a = (LifeTime / 2f);
                _iconSprite.alpha = a;
                _bgSprite.alpha = a;
                _deductLabel.alpha = a;
            }
            if (LifeTime <= 0) {
                HideMe ();
                // HideMe runs first, so this slot reads as expired when the manager looks for
                // gaps.
                TheDisplayManager.OnItemHide ();
            }
        }
    }

    void ShowCmd() {
        _deductLabel.text = "-" + _cmdDetails.mDeductValue.Data.ToString ();
        _deductLabel.color = Color.red;

        TeamHealthDeductEnum type = (TeamHealthDeductEnum)_cmdDetails.mDeductType.Data;
        if (type == TeamHealthDeductEnum.FormationDead) {
            // For FormationDead the icon is the portrait of the dead actor's card. If there is no
            // card the slot hides itself and the method returns early, so the slot is free again.
            CardBase c = CardObjectManager.Singleton.GetUnitCard ((ActorEnum)_cmdDetails.mActor.Data);
            if (c == null) {
                Debug.LogError ("Check whey am I null");
                HideMe ();
                return;
            }
            _iconSprite.spriteName = c.TheSpriteConfig.PortraitSprite;
        } else if (type == TeamHealthDeductEnum.ByPeriodCapturePoint) {
            // Events for this client's own team and for the other team use different capture
            // icons.
            bool sameTeam = ClientManager.Singleton.SameTeam(_cmdDetails);
            if (sameTeam) {
                _iconSprite.spriteName = "picon_THDCapture2";
            }
            else {
                _iconSprite.spriteName = "picon_THDCapture1";
            }
        }
        else if (type == TeamHealthDeductEnum.ByObjectiveCapturePoint) {
            bool sameTeam = ClientManager.Singleton.SameTeam(_cmdDetails);
            if (sameTeam) {
                _iconSprite.spriteName = "picon_THDObj2";
            }
            else {
                _iconSprite.spriteName = "picon_THDObj1";
            }
        }
        _iconSprite.color = Color.white;
        _bgSprite.color = Color.white;

        _iconSprite.alpha = 1;
        _bgSprite.alpha = 1;
        _deductLabel.alpha = 1;

        LifeTime = 5f;
    }

    void HideMe() {
        LifeTime = 0;
        _cmdDetails.mDeductType.Data = 0;

        _iconSprite.alpha = 0;
        _bgSprite.alpha = 0;
        _deductLabel.alpha = 0;
    }

    internal void CloneItem(TeamHealthDeductionConfig dc) {
        _cmdDetails.CopyValue (dc._cmdDetails);
        ShowCmd ();
        // Replaces the 5 seconds that ShowCmd set with the source's remaining time, so the moved
        // entry keeps its place in the fade.
        LifeTime = dc.LifeTime;

        // Hiding the source frees it, which lets the manager's next loop step pull the following
        // entry into it.
        dc.HideMe ();
    }

    internal void ShowDeductionCmd(TeamHealthDeductionCmd nc) {
        _cmdDetails.CopyValue (nc);
        ShowCmd ();
    }
}
