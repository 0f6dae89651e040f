// The client's debug panel in a match, read and pressed through the console as a user does: F12 shows it, and its
// mulligan button has the game server exchange the hand, which the panel's mulligan count shows.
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
}
