/*
 * A single shared registry of the match's teams, filled by the Team constructor and cleared by
 * Reset. It routes health deductions and deduction commands to the team with a matching key or net
 * id, and lists hostile teams. It settles the winner by comparing the health of Teams[0] and
 * Teams[1], so at least two teams must be registered. Database saves fan out to each team.
 */
using System.Collections; using System.Collections.Generic;
using UnityEngine;
public class TeamManager
{
    public List<Team> Teams = new List<Team>();
    public bool GameStopped { get; set; }
    /// <summary>
    /// Frame of the first DetermineWinner call; 0 means no call yet, and Reset sets it back to 0.
    /// </summary>
    public int GameStoppedFrame = 0;

    public int DeltaHealth = 0;
    /// <summary>
    /// Created eagerly with the class, so Singleton is never null.
    /// </summary>
    private static readonly TeamManager _instance = new TeamManager();
    public static TeamManager Singleton { get { return _instance; } }

    public TeamManager()
    {
    }

    public void Reset()
    {
        Teams.Clear();
        GameStopped = false;
        GameStoppedFrame = 0;
    }

    internal void AddTeam(Team team)
    {
        Teams.Add(team);
    }

    public void DeductHealth(TeamBaseEnum tbe, int value, TeamHealthDeductEnum tde)
    {
        for (int i = 0; i < Teams.Count; i++)
        {
            // No break, so every team with the key is charged, always without an actor.
            if (Teams[i].TeamKey == tbe)
                Teams[i].DeductHealth(value, tde);
        }
    }

    /// <summary>
    /// Builds a new list on each call, excluding myTeam by reference.
    /// </summary>
    public List<Team> GetHostileTeams(Team myTeam)
    {
        List<Team> hostileTeams = new List<Team>();
        for (int i = 0; i < Teams.Count; i++)
        {
            if (Teams[i] != myTeam)
            {
                hostileTeams.Add(Teams[i]);
            }
        }
        return hostileTeams;
    }

    internal void DetermineWinner()
    {
        // The first call records the frame. A call in any later frame returns early, so the
        // outcome is settled only in that frame.
        if (GameStoppedFrame == 0)
            GameStoppedFrame = Time.frameCount;

        if (Time.frameCount > GameStoppedFrame )
        {
            return;
        }

        float teamHealth1 = Teams[0].PConfig.HealthP.mCurrentHealth.Data;
        float teamHealth2 = Teams[1].PConfig.HealthP.mCurrentHealth.Data;
        if (teamHealth1 > teamHealth2)
        {
            Teams[0].SetGameStatus(GameStatus.TeamVictory);
            Teams[1].SetGameStatus(GameStatus.TeamDefeat);
        }
        else if (teamHealth1 == teamHealth2)
        {
            // A tie makes both teams lose.
            Teams[0].SetGameStatus(GameStatus.TeamDefeat);
            Teams[1].SetGameStatus(GameStatus.TeamDefeat);
        }
        else
        {
            Teams[0].SetGameStatus(GameStatus.TeamDefeat);
            Teams[1].SetGameStatus(GameStatus.TeamVictory);
        }
        // DeltaHealth is the absolute gap between the two integer healths: 30 and 12 give 18.
        int team0Health = Teams[0].GetTeamHealth();
        int team1Health = Teams[1].GetTeamHealth();
        if (team0Health > team1Health)
            DeltaHealth = team0Health - team1Health;
        else
            DeltaHealth = team1Health - team0Health;
        // The game stops only after both statuses and DeltaHealth are set.
        SystemPropertyConfigurator.Singleton.StopGame();
    }

    internal void OnTeamHealthDeductionCmd(TeamHealthDeductionCmd nc)
    {
        // Reads Singleton's teams; the break means only the first team with that net id shows the
        // icon.
        for (int i = 0; i < Singleton.Teams.Count; i++)
        {
            Team chkTeam = Singleton.Teams[i];
            if (chkTeam.TeamNetId == nc.mTargetTeam.Data)
            {
                chkTeam.PConfig.MyTeamHealthAgent.ShowDeductionIcon(nc); //Update team health
                break;
            }
        }

    }
    internal void SaveGameToDB()
    {
        List<Team> teamList = TeamManager.Singleton.Teams;
        for (int i = 0; i < teamList.Count; i++)
        {
            teamList[i].SaveGameToDB();
        }
    }


    /// <summary>
    /// Returns false at the first team that reports not finished; returns true only when every team
    /// does.
    /// </summary>
    internal bool SaveGameResultToDBEnd()
    {
        for (int i = 0; i < Teams.Count; i++)
        {
            if (!Teams[i].SaveGameToDBEnd())
                return false;
        }

        return true;
    }

}
