/*
 * Starts separate processes through Support, types console commands into their standard input, and
 * asserts on the text they print. Each test gets a new database folder from Support.Fresh and a
 * copy of the data files whose lobby and server ports are free ones. Every assertion passes the
 * collected output as its message, so a failure shows what the programs printed. The processes are
 * stopped in finally blocks, so a failed wait does not leave them running.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Xunit;

// The three programs started through host/, as a user starts them, on free ports of this machine.
public class ProgramTests
{
    [Fact]
    public void ClientLogsInToTheLobbyAndReachesTheNextMenu()
    {
        // Both programs are given this folder, so the lobby and the client share one database.
        string db = Support.Fresh(ApplicationEnum.CLIENT);
        int port, serverPort;
        string resources = Support.ResourcesOnFreePorts(out port, out serverPort);
        StringWriter lobbyOut = new StringWriter(), clientOut = new StringWriter();
        Process lobby = Support.StartHost("lobby", resources, db, lobbyOut);
        Process client = null;
        try
        {
            // The client starts only after the lobby prints its database link line, so it logs in
            // to a lobby that is already up.
            Assert.True(Support.WaitFor(lobbyOut, "Link to Cluster OnDBConnect successful"), lobbyOut.ToString());
            client = Support.StartHost("client", resources, db, clientOut, "LobbyPort=" + port);
            // Commands run in order, one per line; show TestPlayerAccount has to print an account
            // list that contains P1.
            client.StandardInput.WriteLine("wait 2");
            client.StandardInput.WriteLine("show TestPlayerAccount");
            Assert.True(Support.WaitFor(clientOut, "\"P1\""), clientOut.ToString());
            client.StandardInput.WriteLine("click Account1");
            client.StandardInput.WriteLine("click LoginButton");
            Assert.True(Support.WaitFor(clientOut, "Login Success"), clientOut.ToString());
            client.StandardInput.WriteLine("show NewPlayerScreen");
            Assert.True(Support.WaitFor(clientOut, "Choose a starter deck"), clientOut.ToString());
            // The login must also be seen from the lobby's side.
            Assert.Contains("lobby client log in P1", lobbyOut.ToString());
        }
        finally
        {
            // The client stays null if the lobby never came up, so the null check is needed.
            if (client != null) Support.Stop(client);
            Support.Stop(lobby);
        }
    }

    [Fact]
    public void GameServerRegistersWithTheLobby()
    {
        string db = Support.Fresh(ApplicationEnum.Server);
        int lobbyPort, serverPort;
        string resources = Support.ResourcesOnFreePorts(out lobbyPort, out serverPort);
        StringWriter lobbyOut = new StringWriter(), serverOut = new StringWriter();
        Process lobby = Support.StartHost("lobby", resources, db, lobbyOut);
        Process server = null;
        try
        {
            Assert.True(Support.WaitFor(lobbyOut, "Link to Cluster OnDBConnect successful"), lobbyOut.ToString());
            // The argument 7 is the server's id, which the lobby must report back as serverIDCmd
            // 7.
            server = Support.StartHost("server 7", resources, db, serverOut, "LobbyPort=" + lobbyPort);
            Assert.True(Support.WaitFor(lobbyOut, "serverIDCmd 7"), lobbyOut.ToString() + serverOut);
            Assert.Contains("OnServer Added", lobbyOut.ToString());
            // The server has to listen on the port that ResourcesOnFreePorts wrote into the copied
            // Server.json.
            Assert.Contains("Server Port  " + serverPort, serverOut.ToString());
        }
        finally
        {
            if (server != null) Support.Stop(server);
            Support.Stop(lobby);
        }
    }

    [Fact]
    public void PlayerFindsAMatchAndJoinsTheGameServerTheLobbyStarts()
    {
        string db = Support.Fresh(ApplicationEnum.CLIENT);
        StringWriter launcherOut = new StringWriter(), lobbyOut = new StringWriter(), clientOut = new StringWriter();
        // The node launcher starts the game servers that the lobby asks for; their output is its own.
        List<Process> programs = new List<Process>();
        try
        {
            // StartMatch adds each process to the list as soon as it starts, so the finally block
            // stops whichever ones were started, even if a startup wait fails inside StartMatch.
            Support.StartMatch(programs, db, launcherOut, lobbyOut, clientOut);
            // This waits 30 seconds instead of the default 20, because the launcher has to start a
            // game server first.
            Assert.True(Support.WaitFor(lobbyOut, "www.text Started game server 1 ", 30f), lobbyOut.ToString() + launcherOut);
            Assert.True(Support.WaitFor(launcherOut, "PlayGameDataEntry {"), launcherOut.ToString());
            Assert.Contains("serverIDCmd 1", lobbyOut.ToString());
            Assert.Contains("Spawned Army", launcherOut.ToString());
            Assert.True(Support.WaitFor(clientOut, "Connected to Server!"), clientOut.ToString());
            Assert.Contains("Server Receive Scene Cmd WitchHut", launcherOut.ToString());
            Assert.Contains("uLink_OnPlayerConnected Name = P1", launcherOut.ToString());
            Assert.Contains("Spawned SpawnNexus with net id 2", launcherOut.ToString());
            // The deck that the lobby saved is read by the game server from the shared database.
            Assert.Contains("PlayGameDataEntry {\"Name\":\"P1\",\"Cards\":[\"3:1\"", launcherOut.ToString());
        }
        finally
        {
            // Support.Stop sends quit and kills the process after three seconds, and it swallows
            // errors, so a process that has already exited does not stop the others from being
            // stopped.
            programs.ForEach(Support.Stop);
        }
    }

    [Fact]
    public void GoldWonInAMatchShowsInTheMainMenu()
    {
        // The lobby, a new player's client (500 gold) and game server 1 started by hand (no node launcher: run under its
        // lock) through host/; the server's EndGameNow ends the one-player match, a defeat that saves 25 gold more.
        string db = Support.Fresh(ApplicationEnum.CLIENT);
        int lobbyPort, serverPort;
        string resources = Support.ResourcesOnFreePorts(out lobbyPort, out serverPort);
        StringWriter lobbyOut = new StringWriter(), clientOut = new StringWriter(), serverOut = new StringWriter();
        List<Process> programs = new List<Process> { Support.StartHost("lobby", resources, db, lobbyOut) };
        try
        {
            Assert.True(Support.WaitFor(lobbyOut, "Link to Cluster OnDBConnect successful"), lobbyOut.ToString());
            Process client = Support.StartHost("client", resources, db, clientOut, "LobbyPort=" + lobbyPort);
            programs.Add(client);
            client.StandardInput.WriteLine(Support.FindMatch);
            // The lobby assigns the match to server id 1, and a server with that id is only then
            // started by hand.
            Assert.True(Support.WaitFor(lobbyOut, "serverID, 1", 30f), lobbyOut.ToString() + clientOut);
            Process server = Support.StartHost("server 1", resources, db, serverOut, "LobbyPort=" + lobbyPort);
            programs.Add(server);
            Assert.True(Support.WaitFor(clientOut, "Commander Name P1", 30f), clientOut.ToString() + serverOut);
            // A single write holding newline-separated commands reaches the server's console as
            // several lines, run in order.
            server.StandardInput.WriteLine("key F12\nwait 1\ngui ActiveLogOnClient\nwait 1\ngui EndGameNow");
            Assert.True(Support.WaitFor(clientOut, "Disconnect from Server NOW"), clientOut.ToString() + serverOut);
            // The end screen, the result screen, then the main menu.
            client.StandardInput.WriteLine("wait 3\nbutton Confirm");
            Assert.True(Support.WaitFor(clientOut, "PlayMusic: ResultScreen"), clientOut.ToString());
            // The lobby has to receive the session end before the profile is read, so the gold
            // shown includes this match.
            Assert.True(Support.WaitFor(lobbyOut, "OnGameSessionEndCmd"), lobbyOut.ToString() + serverOut);
            client.StandardInput.WriteLine("button Confirm\nwait 1\nshow MainMenu/Profile");
            // The new player's 500 gold plus the 25 saved for the defeat gives 525.
            Assert.True(Support.WaitFor(clientOut, "Gold: \"525\"", 10f), clientOut.ToString());
        }
        finally
        {
            programs.ForEach(Support.Stop);
        }
    }
}
