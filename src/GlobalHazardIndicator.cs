/*
 * Blinks a red countdown above a message as a hazard warning. The object starts inactive;
 * DisplayWarning activates it and rewrites the label, and HideWarning deactivates it. While the
 * object is active, Update reverses the TweenAlpha direction every 1.5 seconds.
 */
using UnityEngine;

[RequireComponent(typeof(TweenAlpha))]
[RequireComponent(typeof(UILabel))]
public class GlobalHazardIndicator : MonoBehaviour {
    
    static GlobalHazardIndicator _instance;
    float _nextFadeTime = 0.0f;
    bool _isFadingIn = false;
    TweenAlpha _tweenAlpha;
    UILabel _label;

    public static GlobalHazardIndicator Singleton {
        get { return _instance; }
    }
    void Awake() {
        _instance = this;
        _tweenAlpha = gameObject.GetComponent<TweenAlpha>();
        _label = gameObject.GetComponent<UILabel>();
        //go is inactive by default.
        if (gameObject.activeSelf) {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each activation restarts the blink cycle; because _isFadingIn starts true, the first toggle,
    /// 1.5 s later, plays the tween in reverse.
    /// </summary>
    void OnEnable() {
        _nextFadeTime = Time.time + 1.5f;
        _isFadingIn = true;
    }

    // Update is called once per frame
    void Update () {
        if (Time.time >= _nextFadeTime) {
            _isFadingIn = !_isFadingIn;
            _tweenAlpha.Play(_isFadingIn);
            _nextFadeTime = Time.time + 1.5f;
        }
    }

    public void DisplayWarning(string text, float hazardStartTime) {
        //reactivate go if deactivated
        if (!gameObject.activeSelf) {
            gameObject.SetActive(true);
        }

        //set texts
        _label.text = "[ff0000]" + GetRemainingTime(hazardStartTime) + "[-]\n" + text;
    }

    public void HideWarning() {
        if (gameObject.activeSelf) {
            gameObject.SetActive(false);
        }
    }

    string GetRemainingTime(float hazardStartTime) {
        string mins = "00";
        string secs = "00";

        // Example: GetGameTime 600 gives ctGame 300; with hazardStartTime 425, timeLeft is 125,
        // which splits into 2 minutes and 5 seconds, each padded with a leading 0 below 10.
        int ctGame = 900 - SystemPropertyConfigurator.Singleton.GetGameTime();
        int timeLeft = (int)(hazardStartTime - ctGame);
        int timeLeft_mins = timeLeft / 60;
        mins = StringUtil.IntToStr(timeLeft_mins);
        if (timeLeft_mins < 10) {
            mins = "0" + mins;
        }
        int timeLeft_secs = timeLeft % 60;
        secs = StringUtil.IntToStr(timeLeft_secs);
        if (timeLeft_secs < 10) {
            secs = "0" + secs;
        }
        return mins + ":" + secs;
    }
}
