// Stand-in for uLink's utility script uLinkSimpleServer: a game server scene's script that starts the uLink server on
// its port when the scene starts.
public class uLinkSimpleServer : UnityEngine.MonoBehaviour
{
    public int port = 7100;
    public int maxConnections = 32;

    void Start()
    {
        uLink.NetworkConnectionError error = uLink.Network.InitializeServer(maxConnections, port);
        UnityEngine.Debug.Log("uLink server on port " + port + ": " + error);
    }
}
