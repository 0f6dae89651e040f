// Stand-in for the PS4 SDK sample's OnScreenLog: the lines go to the console.
public static class OnScreenLog
{
    public static void Add(string line) { UnityEngine.Debug.Log(line); }
}
