/*
 * Loads the ClientGameInstance scene additively on the client and then starts the connection.
 * After the async load finishes, it binds objects by name and then either connects directly or,
 * when a lobby is used, sets LobbyClient.ClientLoaded. InstanceStarted becomes true at the end.
 */
using UnityEngine;
using System.Collections;

public class ClientGameInstanceLoader : MonoBehaviour
{
    public static bool InstanceStarted = false;

    void Awake()
    {
        if (GameUtil.ArtiestMapMode)
        {
            enabled = false;
        }
    }

    void Start()
    {
        if (GameUtil.IsServer())
        {
        }
        else
        {
            StartCoroutine(LoadRequiredSettings());
        }
    }

    IEnumerator LoadRequiredSettings()
    {
        if (!GameUtil.IsServer())
        {
            Debug.LogError("debug: Game Client Load Start");
            AsyncOperation operation = Load();
            // Polls once per frame until the additive load reports done; the lookups below run
            // only after that.
            while (!operation.isDone)
            {
                yield return null;
            }

            TargetingManager.Singleton.AimProjection = GameObject.Find("AimProjection");
            PrefabConfiguration.UIRootLabel = GameObject.Find("UI Root(Labels)");
  
            Debug.LogError("debug: Attempt to Connect to Server");
            if (!Configuration.Singleton.UseLobby)
            {
                ClientGameInstanceInitializer.Singleton.ConnectToServer();
            }
            else
            {
                Debug.LogError("Client Loaded = true");
                LobbyClient.ClientLoaded = true;
            }

            InstanceStarted = true;
        }
    }

    AsyncOperation Load()
    {
        AsyncOperation load = Application.LoadLevelAdditiveAsync("ClientGameInstance");
        // Disabling the component stops Update but not the running coroutine, which keeps polling
        // the load.
        enabled = false;
        return load;
    }
}
