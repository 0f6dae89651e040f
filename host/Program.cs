// The host's part (what the Unity player does): loads the first scene of the lobby, the game server or the client through
// the stand-in engine and runs the frame loop until Application.Quit, `quit` or the end of the console input.
using System;
using UnityEngine;

static class Host
{
    static int Main(string[] args)
    {
        string scene = args.Length == 0 ? null : args[0] == "lobby" ? "Lobby" : args[0] == "server" ? "Server" : args[0] == "client" ? "Splash" : args[0] == "highscore" ? "HighscoreTable" : null;
        if (scene == null)
        {
            Console.Error.WriteLine("usage: host lobby | server [serverId] | client | highscore");
            return 2;
        }
        // The uGameDB example: the database of the project's Riak nodes, as the lobby and the game server connect it.
        if (scene == "HighscoreTable") MyGameDBConnection.UseDatabase = true;
        Engine.ConsoleCommands["click"] = Click;
        Engine.ConsoleCommands["show"] = Show;
        Engine.ConsoleCommands["slide"] = Slide;
        Application.LoadLevel(scene);
        Engine.Run(Console.In);
        return 0;
    }

    // The mouse: NGUI selects the object and sends it OnClick.
    static void Click(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go == null) { Debug.LogWarning("click: no active object " + name); return; }
        UICamera.selectedObject = go;
        UICamera.Notify(go, "OnClick", null);
    }

    // The screen: the labels and sprites under an object, or (`show GUI`) what the last IMGUI pass drew.
    static void Show(string name)
    {
        if (name == "GUI") { foreach (string line in Engine.GUIDrawn()) Console.WriteLine("  " + line); return; }
        GameObject go = GameObject.Find(name);
        if (go == null) { Debug.LogWarning("show: no active object " + name); return; }
        foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>())
        {
            if (w is UILabel label) Console.WriteLine("  " + w.name + ": \"" + label.text + "\"");
            else if (w is UISprite sprite) Console.WriteLine("  " + w.name + ": [" + sprite.spriteName + "]");
        }
    }

    // A drag on an NGUI slider: `slide <object> <value>` moves it to the value (0 to 1), which runs its onChange.
    static void Slide(string arg)
    {
        int space = arg.LastIndexOf(' ');
        GameObject go = space < 0 ? null : GameObject.Find(arg.Substring(0, space));
        UISlider slider = go == null ? null : go.GetComponent<UISlider>();
        if (slider == null) { Debug.LogWarning("slide: no active slider " + arg); return; }
        slider.value = float.Parse(arg.Substring(space + 1), System.Globalization.CultureInfo.InvariantCulture);
    }
}
