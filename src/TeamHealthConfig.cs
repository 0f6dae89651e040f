/*
 * Binds the team health HUD. Awake fetches the label, slider and tween components from their
 * inspector-assigned objects and sets both stat labels to font size 10. It also hides the border
 * effect, shows 00:00 in the time label, and deactivates the whole HUD when GameUtil.ThePS4Account
 * is null. AmIDying toggles the border effect, and ScaleNumberLabelUpAndDown doubles a label's
 * scale.
 */
using UnityEngine;

public class TeamHealthConfig : MonoBehaviour {
    public GameObject FormationDeadDisplayObj1;
    public GameObject FormationDeadDisplayObj2;

    public GameObject Team1LabelGO;
    public GameObject Team1LabelStatGO;
    public GameObject Team2LabelGO;
    public GameObject Team2LabelStatGO;
    public GameObject TimeLabelGO;

    public GameObject Team1SliderGO;
    public GameObject Team2SliderGO;

    public UILabel Team1Label;
    public UILabel Team2Label;
    public UILabel Team1StatLabel;
    public UILabel Team2StatLabel;
    public UILabel TimeLabel;

    public UISlider Team1Slider;
    public UISlider Team2Slider;

    public GameObject Team1HealthBarGO;
    public GameObject Team2HealthBarGO;
    public GameObject TeamBorderEffectGO;
    public TweenColor TeamTweenEffect;

    public void Awake () {
        Team1Label = Team1LabelGO.GetComponent<UILabel> ();
        Team1StatLabel = Team1LabelStatGO.GetComponent<UILabel> ();
        Team1StatLabel.fontSize = 10;

        Team2Label = Team2LabelGO.GetComponent<UILabel> ();
        Team2StatLabel = Team2LabelStatGO.GetComponent<UILabel> ();
        Team2StatLabel.fontSize = 10;

        TimeLabel = TimeLabelGO.GetComponent<UILabel> ();

        Team1Slider = Team1SliderGO.GetComponent<UISlider>();
        Team2Slider = Team2SliderGO.GetComponent<UISlider> ();

        TeamTweenEffect = TeamBorderEffectGO.GetComponent<TweenColor> ();
        TeamBorderEffectGO.SetActive (false);

        TimeLabel.text = "00:00";

        // Deactivation happens after all the lookups, so the references are filled in even when
        // the HUD is hidden.
        if (GameUtil.ThePS4Account == null) {
            gameObject.SetActive (false);
        }
    }

    public void AmIDying(bool v) {
        // SetActive is called only when the state actually changes.
        if (TeamBorderEffectGO.activeSelf != v)
            TeamBorderEffectGO.SetActive (v);
    }

    internal void ScaleNumberLabelUpAndDown(UILabel TheTeamStateLabel) {
        // Sets the scale to 2 on all three axes; nothing in this class scales it back.
        TheTeamStateLabel.gameObject.transform.localScale = new Vector3 (2, 2, 2);
    }
}
