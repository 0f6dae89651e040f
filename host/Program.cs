// The host's part (what the Unity player does): loads the first scene of the lobby, the game server or the client through
// the stand-in engine and runs the frame loop until Application.Quit, `quit` or the end of the console input.
using System;
using UnityEngine;

static class Host
{
    static int Main(string[] args)
    {
        string scene = args.Length == 0 ? null : args[0] == "lobby" ? "Lobby" : args[0] == "server" ? "Server" : args[0] == "client" ? "Splash" : null;
        if (scene == null)
        {
            Console.Error.WriteLine("usage: host lobby | server [serverId] | client");
            return 2;
        }
        Application.LoadLevel(scene);
        Engine.Run(Console.In);
        return 0;
    }
}
