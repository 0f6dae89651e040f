using System;
using System.Globalization;
using System.Reflection;

/// <summary>
/// Settings shared by the lobby, the game server and the client. Each field can be overridden by
/// an environment variable of the same name (e.g. LobbyPort=45001), read once at start.
/// </summary>
public class Configuration
{
    public static readonly Configuration Singleton = new Configuration();

    public bool UseLobby = true;
    // The game server connects to the lobby itself only when this is set.
    public bool UseNodeJS = true;
    public bool ServerConnectToDB = true;
    public string ServerIp = "127.0.0.1";
    public string LobbyIp = "127.0.0.1";
    public int LobbyPort = 45000;
    // Players the lobby puts into one match.
    public int TeamSize = 1;
    public bool VerifyWithPSN = false;
    public bool OptimizeMode = false;
    public bool EnableSound = true;
    // What a build target sets: the platform (PC, PS4, ...) and the app mode (Offline, or online by default).
    public PlatFormTarget ThePlatForm = PlatFormTarget.PC;
    public AppMode TheAppMode;

    Configuration()
    {
        foreach (FieldInfo f in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            string value = Environment.GetEnvironmentVariable(f.Name);
            if (value != null)
            {
                f.SetValue(this, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, value) : Convert.ChangeType(value, f.FieldType, CultureInfo.InvariantCulture));
            }
        }
    }
}
