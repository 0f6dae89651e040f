/*
 * Keeps a screen-space portrait panel for one formation, showing its health and morale and
 * stacking it in a column at the top left. The constructor clones the portrait prefab, configures
 * it for the formation's actor type and parents it under the UI root. StickToTopLeft registers the
 * agent with TopLeftHealthAgentManager, which sets topLeftIdx. Each Update refreshes health and
 * morale and repositions the panel only after a screen width change or when the manager flags a
 * recompute. When health reaches zero the panel removes itself from the manager and destroys its
 * UI object.
 */
using System;
using System.Linq;
using UnityEngine;

public class PortraitHealthAgent 
{
    public int topLeftIdx { get; set; }
    /// <summary>
    /// the 3d world gameobject
    /// </summary>
    GameObject targetObject;
    HealthProperty _healthP;

    TopLeftUnitUIConfig TheTopLeftUnitConfig;

    /// <summary>
    /// Set by the manager whenever slots shift; cleared when Update runs a layout pass.
    /// </summary>
    public bool TopLeftNeedCompute = true;

    /// <summary>
    /// Starts at 0 so the first Update always sees a width change.
    /// </summary>
    int screenWidth = 0;

    public PortraitHealthAgent(GameObject go, HealthProperty _healthP)
    {
        this._healthP = _healthP;
        targetObject = go;
        CreateTopLeftPanel(_healthP);

        GameUtil.AssignChildParent(TheTopLeftUnitConfig.gameObject, 
           PrefabConfiguration.UIRootLabel);

       
    }

    void CreateTopLeftPanel(HealthProperty _healthP)
    {
        GameObject go = GameUtil.CreateGameObjectByPrefab(FormationPortraitHUDAgentManager.Singleton.PortraitObj);

        TheTopLeftUnitConfig = go.GetComponent<TopLeftUnitUIConfig>();
        // The world object must carry a FormationPropertyConfigurator, or reading its actor type
        // throws.
        FormationPropertyConfigurator fpc = targetObject.GetComponent(typeof(FormationPropertyConfigurator)) as FormationPropertyConfigurator;
        ActorEnum ae = fpc.TheActorType;
        TheTopLeftUnitConfig.ConfigFormation(ae);

       
    }

    void HidePanel()
    {
        // Hides by moving the panel far off screen rather than deactivating it.
        TheTopLeftUnitConfig.TheTransform.localPosition = new Vector3(-6000000, 0, 0);
    }
    
    

    public void Update()
    {
        if (screenWidth != Screen.width)
        {
            screenWidth = Screen.width;
            TopLeftNeedCompute = true;
        }

        // Runs before the layout check; it may destroy the panel's UI object when health reaches
        // zero.
        UpdateFormationHealthPercentage();
        
        if (TopLeftNeedCompute)
        {
            TopLeftNeedCompute = false;
        }
        else 
            return;

        ComputeTransform();

       
    }

    private void ComputeTransform()
    {
        //also compute the topLeftPos
        Vector3 v3Pos = new Vector3();



        // Slot height as a viewport fraction: 150 pixels on a 1080-high screen is about 0.139.
        float verticalIdx = (150.0f / Screen.height);

        float scaleFactor = 1.0f;

        int count = TopLeftHealthAgentManager.Singleton.GetElementCount();
        // With more than four panels, every panel shrinks so the column keeps the height of four:
        // 8 panels give a scale of 0.5.
        if (count > 4)
        {
            scaleFactor = 4.0f / count;

        }
        verticalIdx = verticalIdx * scaleFactor;
        //horizontal pos
        v3Pos.x = (100.0f / Screen.width );
        //vert pos
        v3Pos.y = 1.0f - (v3Pos.x * 2.0f) - (verticalIdx) * topLeftIdx;

        v3Pos.z = 0.1f;

        TheTopLeftUnitConfig.TheTransform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);

        Camera cam = UICamera.mainCamera;

        // With no UI camera yet, the flag is set again so the next Update retries the layout.
        if (cam == null)
        {
            TopLeftNeedCompute = true;
            return;
            
        }

        // Points within a 0.2 viewport margin around the screen are placed; anything else sends
        // the panel off screen.
        if (v3Pos.z > 0
            && v3Pos.x > -0.2f && v3Pos.x < 1.2f 
            && v3Pos.y > -0.2f && v3Pos.y < 1.2f)
        {
            Vector3 inworld = cam.ViewportToWorldPoint(v3Pos);

            TheTopLeftUnitConfig.TheTransform.position = inworld;

            // Zeroes local z after world placement so the panel stays on its parent's plane.
            v3Pos = TheTopLeftUnitConfig.TheTransform.localPosition;
            v3Pos.z = 0;
            TheTopLeftUnitConfig.TheTransform.localPosition = v3Pos;
        }
        else
        {
            this.HidePanel();
            return;
        }
    }

    public void UpdateFormationHealthPercentage()
    {
        if (this._healthP == null)
        {
            return;
        }

        // A zero max health skips the whole update and leaves the bar as it was.
        if (_healthP.mMaxHealth.Data == 0f)
        {
            return;
        }

        // Dividing by at least 1 keeps a max below 1 from inflating the ratio; negative health
        // clamps to 0 on the next line.
        float per = _healthP.mCurrentHealth.Data * 1.0f / Mathf.Max(_healthP.mMaxHealth.Data, 1f);
        float checkedPercent = Mathf.Max(per, 0f);
        if (checkedPercent == 0f)
        {
            TopLeftHealthAgentManager.Singleton.RemoveElement(this);
            UnityEngine.Object.Destroy(this.TheTopLeftUnitConfig.gameObject);
            return;
        }

        TheTopLeftUnitConfig.TheHealthSlider.value = checkedPercent;

        // Morale is divided by 100 before it picks the bar colour.
        float color = _healthP.mMorale.Data / 100f;
        this.UpdateMoraleBarColor(color);
    }

    internal void OnNameUpdate()
    {
        this.TheTopLeftUnitConfig.gameObject.name = "TL " +  targetObject.name;
    }

    internal void StickToTopLeft()
    {
        // The manager gives this agent the next slot index and flags every panel for a new layout.
        TopLeftHealthAgentManager.Singleton.AddElement(this);
    }

    public void UpdateMoraleBarColor(float currMorale)
    {
        Color c = ColorUtil.GetMoralColor(currMorale);
        this.TheTopLeftUnitConfig.TheMoraleSprite.color = c;
    }
}
