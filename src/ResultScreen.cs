/*
 * Holds end-of-match results in static fields of ClientResultSheet and presents them.
 * SendDataToClient or AddResult fill one PlayerResult per army from that army's config, Reset
 * clears the results, and ShowResultInMenu tells the screens whether results exist. On Awake,
 * ResultScreen pairs its two team panels with icon anchors, gives the first panel the player's
 * team and the second the other team, and spawns a win or lose icon for each from the team win
 * flags. Pressing Confirm or Cancel while the screen shows exits it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public struct PlayerResult{
    public string name;
    public int formationKilled;
    public int formationLost;
    public int captureScore;
    public int cardUsedCount;

    /// <summary>
    /// Every counter starts at zero, and the name defaults to "default".
    /// </summary>
    public PlayerResult(string iName = "default") {
        name = iName;
        formationKilled = formationLost
            = captureScore = cardUsedCount = 0;
    }

    public override bool Equals(object obj) {
        PlayerResult a = (PlayerResult)obj;
        // Two results count as equal when their names match, whatever their counters hold.
        return name == a.name;
    }
}

public class ClientResultSheet{
    #region Static
    public static string ThePlayerName = "NotAssigned"; 
    public static TeamBaseEnum ThePlayerTeam;

    #endregion
    private static ClientResultSheet _instance = new ClientResultSheet();
    public static ClientResultSheet Singleton { get { return _instance; } }

    public static bool team1_Win = false;
    public static bool team2_Win = false;

    public static int team1_Size = 0;
    public static int team2_Size = 0;


    //Retrieve from Army's ArmyConfig object
    public static PlayerResult[] team1;
    public static PlayerResult[] team2;

    #region public method
    public static bool ShowResultInMenu = false;

    /// <summary>
    /// Reads the first two teams of TeamManager, so at least two must exist. Each slot takes the
    /// commander's name first, then its counters from the army config.
    /// </summary>
    public static void SendDataToClient()
    {
        ShowResultInMenu = true;

        List<Team> list              = TeamManager.Singleton.Teams;

        team1_Size                   = list[0].GetArmys().Count;
        team2_Size                   = list[1].GetArmys().Count;

        //team1           
        List<Army> army              = list[0].GetArmys();
        team1                        = new PlayerResult[team1_Size];

        for (int i = 0; i < army.Count; i++)
        {
            team1[i] = new PlayerResult(army[i].CommanderName);
            // PlayerResult is a struct, so ref lets the config write into the array element itself
            // instead of into a copy.
            army[i].TheConfig.RetrieveScore(ref team1[i]);
        }
        //team2           
        army                         = list[1].GetArmys();
        team2                        = new PlayerResult[team2_Size];

        for (int i = 0; i < army.Count; i++)
        {
            team2[i] = new PlayerResult(army[i].CommanderName);
            army[i].TheConfig.RetrieveScore(ref team2[i]);
        }
    }



    /// <summary>
    /// An empty list returns early and leaves that team's earlier results in place. Slots for null
    /// armies stay default, with a null name and zero counters.
    /// </summary>
    public static void AddResult(TeamBaseEnum team, List<Army> allTeamArmy)
    {
        if (allTeamArmy.Count == 0)
        {
            Debug.LogError("Record result, Team: " + team + ", Players: " + allTeamArmy.Count);
            return;
        }
        // Team values other than Team1 and Team2 record nothing.
        if (team == TeamBaseEnum.Team1){
            team1_Size = allTeamArmy.Count;
            team1 = new PlayerResult[team1_Size];
            for (int i = 0; i < allTeamArmy.Count; i ++) {
                if (allTeamArmy[i] != null) {
                    if (i >= team1.Length) {
                        Debug.LogError("i >= team1.Length" );
                    } else {
                        allTeamArmy[i].TheConfig.RetrieveScore(ref team1[i]);
                    }
                }
            }
        }
        if (team == TeamBaseEnum.Team2){
            team2_Size = allTeamArmy.Count;
            team2 = new PlayerResult[team2_Size];
            for (int i = 0; i < allTeamArmy.Count; i++) {
                if (allTeamArmy[i] != null) {
                    if (i >= team2.Length) {
                        Debug.LogError("i >= team2.Length");
                    } else {
                        allTeamArmy[i].TheConfig.RetrieveScore(ref team2[i]);
                    }
                }
            }
        }
    }

    public static void Reset()
    {
        ShowResultInMenu = false;
        team1 = null;
        team2 = null;
        // -1 marks "no results", so ResultScreenTeam fills no rows and hides all of them.
        team1_Size = -1;
        team2_Size = -1;
    }

    const int MIN_GOLD_REWARD = 25;           const int MAX_GOLD_REWARD = 100;
    const int MIN_EXP_REWARD = 25;            const int MAX_EXP_REWARD = 100;
    /// <summary>
    /// Rewards are fixed: 100 for a win, 25 for a loss, and the same holds for experience.
    /// </summary>
    public static int CalculateGoldReward(bool win)
    {
        return win ? MAX_GOLD_REWARD : MIN_GOLD_REWARD;
    }

    public static int CalculateExperienceReward(bool win)
    {
        return win ? MAX_EXP_REWARD : MIN_EXP_REWARD;
    }
    #endregion
}

public class ResultScreen : BaseClientMenu {

    public GameObject WinIcon;
    public GameObject LoseIcon;
    public GameObject DrawedIcon;

    public GameObject TeamWinIconPosition;
    public GameObject TeamLoseIconPosition;

    public ResultScreenTeam teamWin;
    public ResultScreenTeam teamLose;

    public UIButton continueButton;

    public List<ResultScreenTeam> TeamResultList = new List<ResultScreenTeam>();


    [SerializeField]
    private UIPlayTween gameLogo;
    [SerializeField]
    private TweenPosition header;
    [SerializeField]
    private TweenPosition footer;

    [SerializeField]
    private BaseClientMenu rewardScreen;

	// Use this for initialization
	void Awake () {
        OnShow += () =>
        {
            header.PlayForward();
            footer.PlayForward();
            gameLogo.PlayReverse();
        };

        teamWin.TeamIconPosition = this.TeamWinIconPosition;
        teamLose.TeamIconPosition = this.TeamLoseIconPosition;

        TeamResultList.Add(teamWin);
        TeamResultList.Add(teamLose);

        // Without results, the panels keep their serialized teams and get no icons, but the show
        // handler and the list are already set up.
        if (!ClientResultSheet.ShowResultInMenu)
            return;

        // Example: a player on Team2 gives the first panel Team2 and the second panel Team1.
        TeamResultList[0].team = ClientResultSheet.ThePlayerTeam;
        if (TeamResultList[0].team == TeamBaseEnum.Team1)
            TeamResultList[1].team = TeamBaseEnum.Team2;
        else
            TeamResultList[1].team = TeamBaseEnum.Team1;
         
        AssignWinLoseIcon(TeamResultList[0]);
        AssignWinLoseIcon(TeamResultList[1]);

        UICamera.selectedObject = continueButton.gameObject;

    }

    /// <summary>
    /// Any team other than Team1 is judged by team2_Win. If both flags are false, both panels get
    /// the lose icon.
    /// </summary>
    void AssignWinLoseIcon(ResultScreenTeam t)
    {
        if (t.team == TeamBaseEnum.Team1)
        {
            if (ClientResultSheet.team1_Win)
                t.SpawnIcon(WinIcon);
            else
                t.SpawnIcon(LoseIcon);
        }
        else
        {
            if (ClientResultSheet.team2_Win)
                t.SpawnIcon(WinIcon);
            else
                t.SpawnIcon(LoseIcon);
        }
    }

	// Update is called once per frame
	void Update () {
        if (IsShowing)
        {
            // Either button exits the screen and plays the cancel sound.
            if (CommandManager.Singleton.GetCommandDown("Confirm") || CommandManager.Singleton.GetCommandDown("Cancel"))
            {
                ExitCommand();
                AudioManager.Singleton.PlaySFX(UISFX.Cancel);
            }
        }
	}


}
