/*
 * Drives one team's half of the shared team health bar: its name label, health slider, health text
 * and per-team message display. The first agent built finds the TeamHealthAgent object under the
 * UI root and keeps its TeamHealthConfig in a static field that later agents reuse. The team in
 * control, or team 1 on the server, takes the Team1 widgets, and any other team takes the Team2
 * widgets. UpdateTeamHealth sets the bar and starts a blinking alpha pulse when the value changes,
 * which OnUpdate plays out each frame on clients. OnUpdate also recolours the label whenever the
 * controlled army changes.
 */
using System;
using UnityEngine;

public class TeamHealthAgent 
{
    /// <summary>
    /// Shared by every agent; null until the first constructor runs.
    /// </summary>
    public static TeamHealthConfig TheConfig;

    public static GameObject TeamHealthRoot;

    private UILabel TheTeamLabel;

    private UILabel TheTeamStateLabel;

    private UISlider TheTeamSlider;

    UISprite TheHealthBar;


    TeamHealthDisplayManager TheDisplayMessenger;

    Team _team;

    Army ArmyInControl = null;


    bool _isMyTeam;

    float HealthBarFadeInOutTime;

    /// <summary>
    /// Pulses still to run after the current one.
    /// </summary>
    int fadeInOutTimes = 5;
    #region render

    /// <summary>
    /// -1 marks that no health value has been seen yet, so the first update does not blink.
    /// </summary>
    float LastValue = -1;

    #endregion

    public TeamHealthAgent(Team team)
    {
        _team = team;
        

        if (TheConfig == null)
        {
            GameObject parentRoot = PrefabConfiguration.UIRootLabel;

            // Looks for a direct child named TeamHealthAgent under the UI root label.
            TeamHealthRoot = parentRoot.transform.FindChild("TeamHealthAgent").gameObject;

            if (TeamHealthRoot == null)
            {
                Debug.LogError("WHy teamhealthRoot am null");
            }

            TheConfig = TeamHealthRoot.GetComponent<TeamHealthConfig>();

            if (TheConfig == null)
            {
                Debug.LogError("WHy I am null");
            }
            TheConfig.TimeLabel.text = "00:00";
          

        }
        else
        {
            // Later agents reactivate the shared panel if it has been switched off.
            if (!TheConfig.gameObject.activeSelf)
            {
                TheConfig.gameObject.SetActive(true);
            }
        }

        // On a client the controlled team takes the Team1 widgets; on the server team 1 does.
        if ((_team == ClientManager.Singleton.TeamInControl) ||
            (GameUtil.IsServer() && (_team.IsTeam1())))
        {
            TheTeamLabel = TheConfig.Team1Label;
            TheTeamLabel.text = "Team " + team.TeamNetId;

            TheTeamStateLabel = TheConfig.Team1StatLabel;

            TheTeamSlider = TheConfig.Team1Slider;

            TheDisplayMessenger = TheConfig.FormationDeadDisplayObj1.GetComponent<TeamHealthDisplayManager>();

            TheHealthBar = TheConfig.Team1SliderGO.transform.FindChild("HealthBar").GetComponent<UISprite>();
        }
        else
        {
            TheTeamLabel = TheConfig.Team2Label;
             TheTeamLabel.text = "Team " + team.TeamNetId;
            TheTeamStateLabel = TheConfig.Team2StatLabel;

            TheTeamSlider = TheConfig.Team2Slider;

            TheDisplayMessenger = TheConfig.FormationDeadDisplayObj2.GetComponent<TeamHealthDisplayManager>();

            TheHealthBar = TheConfig.Team2SliderGO.transform.FindChild("HealthBar").GetComponent<UISprite>();
        }

        // The label starts in the team's colour; OnUpdate later switches it to blue or red
        // depending on control.
        TheTeamLabel.color = ColorUtil.GetColor(_team.TeamKey, ColorTarget.General, false);

        TheHealthBar.color = TheTeamLabel.color;
        TheTeamStateLabel.color = Color.white;
        TheTeamStateLabel.gradientBottom = Color.white;
        TheTeamStateLabel.gradientTop = Color.white;


        HealthProperty _healthP = team.PConfig.HealthP;

        UpdateTeamHealth(_healthP.mCurrentHealth.Data, _healthP.mMaxHealth.Data);


    }


    private void RedrawPos()
    {

        float y = Screen.height * 0.5f - 50.0f;
    
        TeamHealthRoot.transform.localPosition = new Vector3(0, y, 0);
      
    }

    public void OnUpdate()
    {
        // Runs once for each change of controlled army, including the first call, since the cached
        // army starts null.
        if (ArmyInControl!= ClientManager.Singleton.ArmyInControl)
        {
            ArmyInControl = ClientManager.Singleton.ArmyInControl;

            if (_team== ArmyInControl.TheTeam)
            {
                _isMyTeam = true;

                TheTeamLabel.color = Color.blue;

            }
            else
            {
                _isMyTeam = false;

                // Teams other than the controlled one get a dark red label (190, 30, 30).
                TheTeamLabel.color = new Color(190.0f / 255.0f, 30.0f / 255.0f, 30.0f / 255.0f); 
            }

            TheHealthBar.color = ColorUtil.GetColor(_team.TeamKey, ColorTarget.General, false);
        }
        

        TheTeamStateLabel.color = Color.white;

        
        if (GameUtil.IsServer())
        {
            return;
        }




        if (HealthBarFadeInOutTime > 0)
        {
            HealthBarFadeInOutTime -= Time.deltaTime;
            // Example: at 2.0 the alpha is 1.0, at 1.0 it is 0.5 and at 0 it is back to 1.0, so
            // each two-second cycle dims the bar and restores it.
            TheHealthBar.alpha = Mathf.Abs(HealthBarFadeInOutTime / 2.0f - 0.5f) + 0.5f;
            if (HealthBarFadeInOutTime <= 0 
                && fadeInOutTimes>0)
            {
                // Adds rather than resets, so any overshoot past zero carries into the next cycle.
                // After five extra cycles the timer stays at or below zero and the alpha keeps its
                // last value, about 1.
                HealthBarFadeInOutTime += 2;
                fadeInOutTimes--;
            }
        }


    }


    public void UpdateTeamHealth(float value, float max)
    {
        // Negative values are ignored, leaving the bar and text unchanged.
        if (value < 0)
        {
            return;
        }
        
        // Example: 1234.7 of 2000 puts the slider at about 0.617, and the text shows the truncated
        // values "1234/2000".
        TheTeamSlider.value = value / max;
        TheTeamStateLabel.text = string.Empty + ((int)value) + "/" + ((int)max);
      

        if (LastValue == -1)
        {
            LastValue = value;
        }
        else 
            //already have value compare if different or same
            if (LastValue != value)
        {
                // A changed value restarts the blink: the current two-second cycle plus five more.
                HealthBarFadeInOutTime = 2.0f;
                fadeInOutTimes = 5;
                LastValue = value;
        }


        TheTeamStateLabel.color = Color.white;
        TheTeamStateLabel.gradientBottom = Color.white;
        TheTeamStateLabel.gradientTop = Color.white;
        // Only the controlled team's agent, or any agent on the server, toggles the shared dying
        // warning below a quarter of health. On the server both teams toggle it, so the later call
        // wins.
        if ((_isMyTeam)
            || (GameUtil.IsServer()))
        {

            if (TheTeamSlider.value < 0.25f)
            {
                TheConfig.AmIDying(true);
            }
            else
            {
                TheConfig.AmIDying(false);
            }
        }
    }






    internal static void DisplaySystemTime(short p)
    {

        if (TheConfig != null)
        {
            if (TheConfig.TimeLabel!= null)
            {
                Int32 min = p;
                // p is a count of seconds: 125 becomes "02:05". Minutes are not capped, so 6000
                // gives "100:00".
                Int32 minValue = min / 60;
                string minstr =  StringUtil.IntToStr(minValue);
                if (minValue < 10)
                {
                    minstr = "0" + minstr;
                }
                Int32 secondValue = min % 60;
                string sStr = StringUtil.IntToStr(secondValue);
                if (secondValue < 10)
                {
                    sStr = "0" + sStr;
                }

                TheConfig.TimeLabel.text = minstr + ":" + sStr;
            }
          
        }
    }


    internal void CleanUp()
    {
     
    }

    internal static void OnDisconnect()
    {
        
    }

    internal void ShowDeductionIcon(TeamHealthDeductionCmd nc)
    {
        TheDisplayMessenger.HandleDeductionCmd(nc);
    }
}
