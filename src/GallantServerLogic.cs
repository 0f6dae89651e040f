/*
 * Sets up the server side of the game: marks the application as server, links database login
 * results to the slot manager, starts loading the scene, and forwards uLink player connect and
 * disconnect notices to ServerSlotManager.
 */
using UnityEngine;
using uLink;

public class GallantServerLogic : uLink.MonoBehaviour
{
    public static GallantServerLogic Singleton;

    public static RiakDataBaseComponent TheDataBase { get; set; }

    public GallantServerLogic()
    {
        // Set in the constructor, so Singleton exists before Awake; Configuration.Singleton must
        // already exist at that point.
        Singleton = this;
        MyGameDBConnection.UseDatabase = Configuration.Singleton.ServerConnectToDB;
    }

    void Awake()
    {
        //Set Application
        GameUtil.TheApplication = ApplicationEnum.Server;

        TheDataBase = gameObject.GetComponent(typeof(RiakDataBaseComponent)) as RiakDataBaseComponent;

        // Requires a RiakDataBaseComponent on this object and an existing ServerSlotManager.
        TheDataBase.OnPlayerLoginDBEvent += ServerSlotManager.Singleton.DBLoginCallBack;
    }

    void Start() // Add server load scene here
    {
        // LoadScene can wait over several frames for a lobby scene, so it runs as a coroutine on
        // this behaviour.
        StartCoroutine(SceneManagement.Singleton.LoadScene(this));
    }

    void uLink_OnPlayerConnected(uLink.NetworkPlayer player)
    {
        ServerSlotManager.Singleton.OnPlayerLogin(player);
    }

    void uLink_OnPlayerDisconnected(uLink.NetworkPlayer player)
    {
        ServerSlotManager.Singleton.OnPlayerDisconnected(player);
        UnityEngine.Debug.LogError("Player disconnected " + player.localData);
    }
}
