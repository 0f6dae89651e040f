// Test helpers: a fresh engine world with its own database folder, frames stepped in real time (for the network
// threads), and the other programs started through host/.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Support
{
    public static string Fresh(ApplicationEnum app)
    {
        Engine.Reset();
        string db = Path.Combine(Path.GetTempPath(), "gamedb-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAMEDB_DATA", db);
        GameUtil.TheApplication = app;
        return db;
    }

    /// <summary>Steps frames until the condition holds or the seconds (of real time) run out.</summary>
    public static bool StepUntil(Func<bool> condition, float seconds = 10f)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!condition())
        {
            if (clock.Elapsed.TotalSeconds > seconds) return false;
            Engine.Step();
            Thread.Sleep(5);
        }
        return true;
    }

    public static void Frames(int count, float deltaTime = 1f / 30f)
    {
        for (int i = 0; i < count; i++) Engine.Step(deltaTime);
    }

    public static int FreePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    /// <summary>Starts a program through host/ (the built host.dll beside the tests); its output is collected.</summary>
    public static Process StartHost(string args, string resources, string db, StringWriter output, params string[] settings)
    {
        return Start("host.dll " + args, resources, db, output, settings);
    }

    /// <summary>Starts a program built beside the tests ("its.dll arguments"); its output is collected.</summary>
    public static Process Start(string program, string resources, string db, StringWriter output, params string[] settings)
    {
        ProcessStartInfo psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, program))
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
        };
        psi.Environment["UNITY_RESOURCES"] = resources;
        psi.Environment["GAMEDB_DATA"] = db;
        foreach (string setting in settings) psi.Environment[setting.Split('=')[0]] = setting.Split('=')[1];
        Process p = Process.Start(psi);
        p.OutputDataReceived += (s, e) => { lock (output) output.WriteLine(e.Data); };
        p.ErrorDataReceived += (s, e) => { lock (output) output.WriteLine(e.Data); };
        p.BeginOutputReadLine();
        p.BeginErrorReadLine();
        return p;
    }

    /// <summary>The node launcher, the lobby and a client that logs in as P1, picks starter deck 1, leaves the tutorial and
    /// queues for a match, each added to the programs as it starts; the launcher's game servers print to its output.</summary>
    public static Process StartMatch(List<Process> programs, string db, StringWriter launcherOut, StringWriter lobbyOut, StringWriter clientOut)
    {
        int lobbyPort, serverPort;
        string resources = ResourcesOnFreePorts(out lobbyPort, out serverPort);
        programs.Add(Start("NodeLauncher.dll", resources, db, launcherOut, "LobbyPort=" + lobbyPort));
        Assert.True(WaitFor(launcherOut, "Now listening on: https://localhost:8000"), launcherOut.ToString());
        programs.Add(StartHost("lobby", resources, db, lobbyOut));
        Assert.True(WaitFor(lobbyOut, "Link to Cluster OnDBConnect successful"), lobbyOut.ToString());
        Process client = StartHost("client", resources, db, clientOut, "LobbyPort=" + lobbyPort);
        programs.Add(client);
        client.StandardInput.WriteLine(FindMatch);
        return client;
    }

    /// <summary>A new client's console: log in as P1, pick starter deck 1, leave the tutorial and queue for a match.</summary>
    public const string FindMatch = "wait 2\nclick Account1\nclick LoginButton\nwait 3\nclick Deck1\nwait 2\nkey L\nwait 1\n" +
                                    "click BattleButton\nwait 1\nclick FindMatchButton";

    /// <summary>Waits (up to the seconds given) until a program has printed the text.</summary>
    public static bool WaitFor(StringWriter output, string text, float seconds = 20f)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (clock.Elapsed.TotalSeconds < seconds)
        {
            lock (output) if (output.ToString().Contains(text)) return true;
            Thread.Sleep(50);
        }
        return false;
    }

    public static void Stop(Process p)
    {
        try { p.StandardInput.WriteLine("quit"); if (!p.WaitForExit(3000)) p.Kill(true); } catch (Exception) { }
    }

    /// <summary>A copy of the data files with the lobby and the game server on free ports.</summary>
    public static string ResourcesOnFreePorts(out int lobbyPort, out int serverPort)
    {
        lobbyPort = FreePort();
        serverPort = FreePort();
        string source = Path.Combine(AppContext.BaseDirectory, "Resources");
        string copy = Path.Combine(Path.GetTempPath(), "resources-test-" + Guid.NewGuid().ToString("N"));
        foreach (string f in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(copy, Path.GetRelativePath(source, f));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(f, target);
        }
        string lobby = Path.Combine(copy, "Scenes", "Lobby.json"), server = Path.Combine(copy, "Scenes", "Server.json");
        File.WriteAllText(lobby, File.ReadAllText(lobby).Replace("\"listenPort\": 45000", "\"listenPort\": " + lobbyPort));
        File.WriteAllText(server, File.ReadAllText(server).Replace("\"port\": 7100", "\"port\": " + serverPort));
        return copy;
    }
}
