/*
 * Keeps a floating capture bar and name label above one capture point. The constructor builds the
 * panel from a prefab, parents it under the UI root and fills the bar once. Each Update projects a
 * point three units above the capture point through the main camera, then places the panel through
 * the UI camera. UpdateCapturePercentage turns the shared status value into a team colour and a
 * fill amount. Show, ResetValue and CleanUp let the owner hide the panel, return it to neutral, or
 * release it.
 */
using System;

using UnityEngine;

public class CapturePointStatusAgent : System.Object {
    
    //Targets
    CapturePoint _capturePoint;
    CapturePointStatusProperty _statusP;
    
    //UI
    private GameObject _infoPanel;
    private static float barWidth = 100f;
    private CaptureHUDUIConfig TheUIConfig;
    
    private GameObject _captureHud;
    public CaptureHudConfig _captureConfig;
    
    private Vector3 _previousPos = Vector3.zero;

    public CapturePointStatusAgent(CapturePoint cp, CapturePointStatusProperty _statusP) {
        this._statusP = _statusP;
        _capturePoint = cp;
        // A new panel instance is created for every agent, so each capture point has its own bar
        // and label.
        _infoPanel = GameUtil.CreateGameObjectByPrefabPath("Common/UIRoot_NGUI/CapturePanelPrefab");
        TheUIConfig = _infoPanel.GetComponent<CaptureHUDUIConfig>();
        TheUIConfig.ArmorSliderObj.SetActive(false);
        GameUtil.AssignChildParent(TheUIConfig.gameObject, PrefabConfiguration.UIRootLabel);
        TheUIConfig.gameObject.transform.localScale = new Vector3(1, 1, 1);
        
        // Filling the bar here means it shows the current status before the first Update runs.
        UpdateCapturePercentage();
    }

    #region OUTDOOR
    /// <summary>
    /// Gets the target position fixes the info panel and percent bar to the capture point's location indefinitely.
    /// </summary>
    private Vector3 GetTargetPos() {
        if (_capturePoint == null) {
            return Vector3.zero;
        }
        return _capturePoint.gameObject.transform.position + new Vector3(0, 3.0f, 0);
    }
    
    public void Update() {
        Camera cam = UICamera.mainCamera;
        
        if(cam == null) {
            return;
        }
        
        if(Camera.main == null) {
            Debug.LogError("WHY NULL");
            return;
        }
        
        // The world point is projected with Camera.main, while the panel is placed with the UI
        // camera below, so the two cameras need not match.
        Vector3 posInWorld = Camera.main.WorldToViewportPoint(GetTargetPos());
        UpdateCapturePercentage();
        if(ClientManager.Singleton.FormationInControl != null) {
            // When a formation is in control, a panel whose viewport position has not changed
            // since it was last placed is not moved again; with no formation in control it is
            // placed every frame.
            if(cam == null || _infoPanel == null || _previousPos == posInWorld) {
                return;
            }
        }
        
        // The point counts as visible when it is in front of the camera (z > 0) and within a 0.2
        // margin beyond each viewport edge; for example x = 1.1 is still placed, x = 1.3 is not.
        if (posInWorld.z > 0.0f && posInWorld.x > -0.2f && posInWorld.x < 1.2f && posInWorld.y > -0.2f && posInWorld.y < 1.2f) {
            _previousPos = posInWorld;
            _infoPanel.transform.position = cam.ViewportToWorldPoint(posInWorld);
            // The panel's local x and y are floored to whole units (12.7 becomes 12) and z is
            // zeroed before they are written to TheTransform.
            posInWorld = _infoPanel.transform.localPosition;
            posInWorld.x = Mathf.FloorToInt(posInWorld.x);
            posInWorld.y = Mathf.FloorToInt(posInWorld.y);
            posInWorld.z = 0f;
            this.TheUIConfig.TheTransform.localPosition = posInWorld;
        }
        else {
            // An off-screen panel is pushed far to the left instead of being deactivated, so the
            // active flag set by Show is left untouched.
            if(TheUIConfig.gameObject.activeSelf) {
                this.TheUIConfig.TheTransform.localPosition = new Vector3(-6000000, 0, 0);
            }
            return;
        }
    }
    
    /// <summary>
    /// Uses the CapturePointStatusProperty to determine the right color of the capture point.
    /// If percentage is 50%, the color is entirely white and unfilled.
    /// </summary>
    public void UpdateCapturePercentage() {
        // The server has no bar to draw and returns before touching any UI.
        if(GameUtil.IsServer()) return;
        
        TeamBaseEnum teamKey = TeamBaseEnum.None;
        // Status 0.5 is neutral; above it is shown as Blue and below it as Red.
        if(_statusP.mStatus.Data > 0.5) teamKey = TeamBaseEnum.Blue;
        else if(_statusP.mStatus.Data < 0.5) teamKey = TeamBaseEnum.Red;        
        
        // Distance from neutral is scaled to 0..1: Data 0.8 gives |0.3| * 2 = 0.6 fill in blue,
        // and Data 0.1 gives 0.8 fill in red.
        float percentValue = Mathf.Abs(_statusP.mStatus.Data - 0.5f) * 2f;
        // Zero fill happens only at exactly 0.5; the foreground sprite is then hidden, and team
        // None makes the colour white.
        if(percentValue == 0) {
            GameUtil.SetActive(this.TheUIConfig.TheHealthSliderFgSprite.gameObject, false);
        }
        else{
            GameUtil.SetActive(this.TheUIConfig.TheHealthSliderFgSprite.gameObject, true);
        }
        
        // The foreground colour is the one source; the gem, if a capture config is set, and the
        // name label copy it, while the background stays a fixed grey.
        this.TheUIConfig.TheHealthSliderFgSprite.color = ColorUtil.GetColor(teamKey, ColorTarget.General);
        if(_captureConfig != null) {
            this._captureConfig.InteriorGemSprite.color = this.TheUIConfig.TheHealthSliderFgSprite.color;
        }
        this.TheUIConfig.TheNameLabel.color = this.TheUIConfig.TheHealthSliderFgSprite.color;
        this.TheUIConfig.TheHealthSliderBgSprite.color = new Color(0.5f, 0.5f, 0.5f);
        this.TheUIConfig.TheHealthSlider.value = percentValue;
    }
    
    internal void OnNameUpdate() {
        this.TheUIConfig.TheNameLabel.text = _capturePoint.gameObject.name;
        _infoPanel.name = "InfoPanel " + _capturePoint.gameObject.name;
        // The label background is as wide as the name text but never narrower than the bar: a
        // 60-wide name gives 100, a 140-wide name gives 140.
        this.TheUIConfig.TheLabelBgSprite.SetDimensions(Mathf.Max(this.TheUIConfig.TheNameLabel.width, (int)barWidth), this.TheUIConfig.TheLabelBgSprite.height);
    }
    
    
    #endregion
    /// <summary>
    /// The panel is only deactivated, not destroyed, and the reference is dropped so it is not
    /// touched again here.
    /// </summary>
    internal void CleanUp() {
        if(_infoPanel != null) {
            _infoPanel.SetActive(false);
            _infoPanel = null;
        }
    }
    public void Show(bool show) {
        this.TheUIConfig.gameObject.SetActive(show);
    }
    /// <summary>
    /// Writing 0.5 back to the shared status puts it at neutral, which matches the zero slider
    /// value.
    /// </summary>
    public void ResetValue() {
        this.TheUIConfig.TheHealthSlider.value = 0f;
        this._statusP.mStatus.Data = 0.5f;
    }
}
