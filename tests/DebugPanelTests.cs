// The client's debug panel in a match, read and pressed through the console as a user does: F12 shows it, and its
// mulligan button has the game server exchange the hand, which the panel's mulligan count and the hand tray show.
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Xunit;

public class DebugPanelTests
{
    [Fact]
    public void MulliganButtonOfThePanelExchangesTheHand()
    {
        string db = Support.Fresh(ApplicationEnum.CLIENT);
        StringWriter launcherOut = new StringWriter(), lobbyOut = new StringWriter(), clientOut = new StringWriter();
        List<Process> programs = new List<Process>();
        try
        {
            Process client = Support.StartMatch(programs, db, launcherOut, lobbyOut, clientOut);
            Assert.True(Support.WaitFor(clientOut, "Connected to Server!", 40f), clientOut.ToString() + launcherOut);
            client.StandardInput.WriteLine("wait 2\nkey F12\nwait 1\nshow GUI");
            Assert.True(Support.WaitFor(clientOut, "CardMulligan:0/100"), clientOut.ToString());
            client.StandardInput.WriteLine("gui Mulligan All Cards\nwait 2\nshow GUI");
            Assert.True(Support.WaitFor(clientOut, "CardMulligan:1/100"), clientOut.ToString() + launcherOut);
            Assert.Contains("use mulligan", launcherOut.ToString());
        }
        finally
        {
            programs.ForEach(Support.Stop);
        }
    }

    [Fact]
    public void MulliganedHandInTheTrayPlays()
    {
        // The no-database deck: the archer champion in slot 0 and portals; the client connects straight to the game server.
        int lobbyPort, serverPort;
        string resources = Support.ResourcesOnFreePorts(out lobbyPort, out serverPort), splash = Path.Combine(resources, "Scenes", "Splash.json");
        File.WriteAllText(splash, File.ReadAllText(splash).Replace("\"dontDestroyOnLoad\": true}", "\"dontDestroyOnLoad\": true, \"quickPort\": " + serverPort + "}"));
        string db = Support.Fresh(ApplicationEnum.CLIENT);
        StringWriter serverOut = new StringWriter(), clientOut = new StringWriter();
        List<Process> programs = new List<Process>();
        try
        {
            programs.Add(Support.StartHost("server 1", resources, db, serverOut, "UseLobby=false", "ServerConnectToDB=false"));
            Assert.True(Support.WaitFor(serverOut, "uLink server on port"), serverOut.ToString());
            Process client = Support.StartHost("client", resources, db, clientOut, "UseLobby=false");
            programs.Add(client);
            client.StandardInput.WriteLine("wait 2\nclick Account1\nclick LoginButton\nwait 3\nclick BattleButton\nwait 1\nclick FindMatchButton");
            Assert.True(Support.WaitFor(clientOut, "Commander Name P1", 40f), clientOut.ToString());
            // After the mulligan the champion (to summon a formation) and then the new card in slot 1 (a portal on it) are played.
            client.StandardInput.WriteLine("wait 2\nkey F12\ngui Mulligan All Cards\nwait 1\nkey F12\nwait 1\nkey J\nwait 0.5\nkey K\nwait 2\nkey O\nwait 0.5\nkey J\nwait 0.5\nkey K");
            Assert.True(Support.WaitFor(serverOut, "Use this Card require mana 100"), serverOut.ToString() + clientOut);
            Assert.Contains("use mulligan", serverOut.ToString());
            Assert.DoesNotContain("not inhand", serverOut.ToString());
            // The card in the last slot is played, and Use Card is pressed again while the tray waits for its replacement.
            client.StandardInput.WriteLine("wait 2\nkey U\nwait 0.2\nkey U\nwait 0.5\nkey J\nwait 0.5\nkey K\nwait 0.6\nkey J\nwait 1\nshow TheDrawnCard");
            Assert.True(Support.WaitFor(clientOut, "no active object TheDrawnCard"), clientOut.ToString());
            Assert.DoesNotContain("ArgumentOutOfRangeException", clientOut.ToString());
        }
        finally
        {
            programs.ForEach(Support.Stop);
        }
    }
}
