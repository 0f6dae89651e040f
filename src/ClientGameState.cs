/// <summary>
/// A static, process-wide holder of the client's current state, login flag, server address,
/// credentials and current scene, shared by other classes.
/// </summary>
public class ClientGameState
{
    public static ClientGameStateEnum currentState = ClientGameStateEnum.TITLE;

    public static bool loggedIn;

    public static string serverIP;
    public static string portNumber;

    public static string playerID;
    public static string password;

    public static SceneEnum currentScene;
}
