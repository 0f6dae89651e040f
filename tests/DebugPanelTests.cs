// The client's debug panel in a match, read and pressed through the console as a user does: F12 shows it, and its
// mulligan button has the game server exchange the hand, which the panel's mulligan count shows.
using System.Diagnostics;
using System.IO;
using Xunit;

public class DebugPanelTests
{
    [Fact]
    public void MulliganButtonOfThePanelExchangesTheHand()
    {
        string db = Support.Fresh(ApplicationEnum.CLIENT);
        int lobbyPort, serverPort;
        string resources = Support.ResourcesOnFreePorts(out lobbyPort, out serverPort);
        StringWriter lobbyOut = new StringWriter(), clientOut = new StringWriter(), serverOut = new StringWriter();
        Process lobby = Support.StartHost("lobby", resources, db, lobbyOut), client = null, server = null;
        try
        {
            Assert.True(Support.WaitFor(lobbyOut, "Link to Cluster OnDBConnect successful"), lobbyOut.ToString());
            client = Support.StartHost("client", resources, db, clientOut, "LobbyPort=" + lobbyPort);
            client.StandardInput.WriteLine("wait 2\nclick Account1\nclick LoginButton\nwait 3\nclick Deck1\nwait 2\nkey L\n" +
                                           "wait 1\nclick BattleButton\nwait 1\nclick FindMatchButton");
            Assert.True(Support.WaitFor(lobbyOut, "serverID, ", 30f), lobbyOut.ToString() + clientOut);
            lock (lobbyOut) server = Support.StartHost("server " + lobbyOut.ToString().Split("serverID, ")[1].Split('\n')[0].Trim(),
                                                       resources, db, serverOut, "LobbyPort=" + lobbyPort);
            Assert.True(Support.WaitFor(clientOut, "Connected to Server!", 30f), clientOut.ToString() + serverOut);
            client.StandardInput.WriteLine("wait 2\nkey F12\nwait 1\nshow GUI");
            Assert.True(Support.WaitFor(clientOut, "CardMulligan:0/100"), clientOut.ToString());
            client.StandardInput.WriteLine("gui Mulligan All Cards\nwait 2\nshow GUI");
            Assert.True(Support.WaitFor(clientOut, "CardMulligan:1/100"), clientOut.ToString() + serverOut);
            Assert.Contains("use mulligan", serverOut.ToString());
        }
        finally
        {
            foreach (Process p in new[] { server, client, lobby }) if (p != null) Support.Stop(p);
        }
    }
}
