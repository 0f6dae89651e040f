// The end of a match on the game server: the team whose base falls loses, and each player's result is saved to the
// database that the lobby reads.
using System;
using Xunit;

public class MatchTests : IDisposable
{
    public void Dispose() { ServerMatch.Stop(); }

    static PlayerDBSummary Load(string name)
    {
        PlayerDBSummary player = new PlayerDBSummary(name, null);
        bool done = false;
        player.ExtractAccountSetting((profile, data) => done = true);
        Assert.True(Support.StepUntil(() => done, 5f));
        return player;
    }

    [Fact]
    public void TeamWhoseBaseFallsLosesAndEachResultIsSaved()
    {
        ServerMatch.Start();
        ServerSlot alice = ServerMatch.Join("alice"), bob = ServerMatch.Join("bob");
        Team bobTeam = bob.ArmyPConfig.TheArmy.TheTeam;
        Assert.NotSame(alice.ArmyPConfig.TheArmy.TheTeam, bobTeam);

        TeamManager.Singleton.DeductHealth(bobTeam.TeamKey, 1000, TeamHealthDeductEnum.NULL);
        Assert.True(Support.StepUntil(() => TeamManager.Singleton.SaveGameResultToDBEnd(), 5f));

        Assert.Equal(GameStatus.TeamDefeat, bobTeam.TheGameStatus);
        Assert.Equal(GameStatus.TeamVictory, alice.ArmyPConfig.TheArmy.TheTeam.TheGameStatus);
        PlayerDBSummary winner = Load("alice"), loser = Load("bob");
        Assert.Equal(1, winner._profileData.Win.Data);
        Assert.Equal(0, winner._profileData.Lose.Data);
        Assert.Equal(1, loser._profileData.Lose.Data);
        Assert.Equal(0, loser._profileData.Win.Data);
    }
}
