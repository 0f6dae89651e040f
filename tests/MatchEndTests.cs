// The end of a match reaches the player: the game server (in this process) ends the match when a base falls, and the
// client (started through host/, straight to this game server) shows the result on its end screen and in the menus.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// xUnit calls Dispose after each test, so the in-process game server's network connection is
/// closed even when an assertion fails partway.
/// </summary>
public class MatchEndTests : IDisposable
{
    public void Dispose() { ServerMatch.Stop(); }

    [Fact]
    public void FinishedMatchResultReachesTheClientsResultSheet()
    {
        ServerMatch.Start();
        int lobbyPort, serverPort;
        // Support's copy of the data files is edited so the client's splash scene carries a
        // quickPort set to the port that ServerMatch.Start gave the in-process uLinkSimpleServer;
        // if the exact text is not found, Replace leaves the file unchanged.
        string resources = Support.ResourcesOnFreePorts(out lobbyPort, out serverPort), splash = Path.Combine(resources, "Scenes", "Splash.json");
        File.WriteAllText(splash, File.ReadAllText(splash).Replace("\"dontDestroyOnLoad\": true}",
            "\"dontDestroyOnLoad\": true, \"quickPort\": " + UnityEngine.Object.FindObjectOfType<uLinkSimpleServer>().port + "}"));
        StringWriter output = new StringWriter();
        // UseLobby=false reaches the client as an environment variable, so it skips the lobby and
        // uses the quick port.
        Process client = Support.StartHost("client", resources, Environment.GetEnvironmentVariable("GAMEDB_DATA"), output, "UseLobby=false");
        // This takes the same lock that Support.Start's output handlers take while appending, so
        // the text is never read mid-write.
        Func<string, bool> printed = text => { lock (output) return output.ToString().Contains(text); };
        try
        {
            foreach (string command in new[] { "wait 2", "click Account1", "click LoginButton", "wait 3", "click BattleButton", "wait 1", "click FindMatchButton" })
                client.StandardInput.WriteLine(command);
            // StepUntil steps the in-process server's frames while it waits up to 60 real seconds
            // for the client to report its commander.
            Assert.True(Support.StepUntil(() => printed("Commander Name P1"), 60f), output.ToString());
            // Single throws unless exactly one slot has joined, which is the client's player.
            Team playerTeam = ServerSlotManager.Singleton.PlayerSlotMap.Values.Single().ArmyPConfig.TheArmy.TheTeam;
            // A 1000-point deduction from the other team's base ends the match with the player's
            // team as winner.
            TeamManager.Singleton.DeductHealth(TeamManager.Singleton.Teams.First(t => t != playerTeam).TeamKey, 1000, TeamHealthDeductEnum.NULL);

            Assert.True(Support.StepUntil(() => printed("Disconnect from Server NOW"), 20f), output.ToString());
            client.StandardInput.WriteLine("show EndSessionScreen");
            Assert.True(Support.StepUntil(() => printed("Victory: \"Victory\""), 10f), output.ToString());
            // The end screen must show the victory and not the disconnect message.
            Assert.False(printed("Disconnected: \"Disconnected\""), output.ToString());
            client.StandardInput.WriteLine("button Confirm");
            Assert.True(Support.StepUntil(() => printed("PlayMusic: ResultScreen"), 20f), output.ToString());
            client.StandardInput.WriteLine("show ResultScreen");
            Assert.True(Support.StepUntil(() => printed("Name: \"P1\""), 10f), output.ToString());
        }
        finally
        {
            // This runs even after a failed assertion, so the client process does not outlive the
            // test.
            Support.Stop(client);
        }
    }
}
