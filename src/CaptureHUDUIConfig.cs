/*
 * Caches the NGUI label, sprite, slider and panel components of a capture HUD element so other
 * code reads them through properties instead of looking them up again. Awake does every lookup, so
 * each inspector GameObject must be assigned.
 */
using UnityEngine;

public class CaptureHUDUIConfig : MonoBehaviour {

    public GameObject HealthSliderObj;//override sliderObj to adjust hp
    public GameObject HealthSliderFg;
    public GameObject HealthSliderBg;

    public GameObject LabelObj;
    public GameObject ArmorSliderObj;
    public GameObject LabelBg;

    public UILabel TheNameLabel { get; set; }

    public UISprite TheLabelBgSprite { get; set; }

    public UISlider TheHealthSlider { get; set; }

    public UISprite TheHealthSliderFgSprite { get; set; }

    public UISprite TheHealthSliderBgSprite { get; set; }

    public UIPanel TheUIPanel { get; set; }

    public Transform TheTransform {get; set;}

    void Awake(){
        TheTransform = this.transform;
        TheNameLabel = LabelObj.GetComponent<UILabel>();
        TheLabelBgSprite = LabelBg.GetComponent<UISprite>();
        // Looked up by Type and cast with as, so a missing UISlider leaves the property null.
        TheHealthSlider  = HealthSliderObj.GetComponent(typeof(UISlider)) as UISlider;
        TheHealthSliderFgSprite = HealthSliderFg.GetComponent<UISprite>();
        TheHealthSliderBgSprite = HealthSliderBg.GetComponent<UISprite>();
        // The panel comes from this object itself, not from an assigned child.
        TheUIPanel = this.GetComponent<UIPanel>();

    }

}
