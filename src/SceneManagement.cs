/*
 * Picks and loads the level for the session; it is a plain singleton rather than a component, so
 * its coroutines run on a MonoBehaviour passed in. With a lobby, it waits until SceneFromLobby is
 * set. On the server it replaces several maps with their proxy scenes, then loads the chosen level
 * while logging progress. After the oriental map loads on the server, it destroys a set of scene
 * objects found by name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneManagement
{
    private SceneManagement()
    {

    }

    /// <summary>
    /// Created once when the class is first used; the private constructor allows no other instance.
    /// </summary>
    private static readonly SceneManagement instance =
        new SceneManagement();
    public static SceneManagement Singleton
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Error means no scene has been chosen yet; the lobby wait loop polls until another value is
    /// written.
    /// </summary>
    public SceneEnum SceneFromLobby = SceneEnum.Error;

    /// <summary>
    /// Used as it is when no lobby is configured.
    /// </summary>
    public SceneEnum CurrentScene = SceneEnum.WitchHut; //First one to Choose

    public IEnumerator LoadScene(MonoBehaviour mb) //called by battleserver
    {
        if (Configuration.Singleton.UseLobby)
        {
            //if lobby is used, there would be a scene loaded from lobby
            while (SceneFromLobby == SceneEnum.Error)
            {
                // Yields one frame per check, so this polls every frame with no time limit.
                yield return null;
            }

            CurrentScene = SceneFromLobby;
        }

        Debug.LogError("LoadScene " + CurrentScene);

        if (GameUtil.IsServer())
        {
            // Server only: the five listed maps are replaced by their proxy values, e.g. Desert_1
            // loads as Desert_1_Proxy; a proxy value matches none of the later checks.
            if (CurrentScene == SceneEnum.Lava_1)
            {
                CurrentScene = SceneEnum.Lava_1_Proxy;
            }

            if (CurrentScene == SceneEnum.Desert_1)
            {
                CurrentScene = SceneEnum.Desert_1_Proxy;
            }
            if (CurrentScene == SceneEnum.Forest_1)
            {
                CurrentScene = SceneEnum.Forest_1_Proxy;
            }
            if (CurrentScene == SceneEnum.Ice_1)
            {
                CurrentScene = SceneEnum.Ice_1_Proxy;
            }
            if (CurrentScene == SceneEnum.Library_1)
            {
                CurrentScene = SceneEnum.Library_1_Proxy;
            }
            if (CurrentScene == SceneEnum.Oriental_1)
            {
            }
            GameUtil.LogError("ServerLoadScene: " + CurrentScene);
        }

        GameUtil.Log3Green("Load scene " + CurrentScene);

        // LoadScene returns right after starting the loading coroutine on the caller's behaviour;
        // it does not wait for the load itself.
        mb.StartCoroutine(DisplayLoadingScreen(CurrentScene.ToString()));
    }

    private IEnumerator DisplayLoadingScreen(string level)
    {
        AsyncOperation async = Application.LoadLevelAsync(level);
        while (!async.isDone)
        {
            // progress runs from 0 to 1, so this logs a percentage, e.g. 0.45 is logged as 45.
            float loadProgress = async.progress * 100;
            GameUtil.Log1Red("load progress " + loadProgress);
            yield return null;
        }

        //remove rendering stuff

        if (GameUtil.IsServer() && level == SceneEnum.Oriental_1.ToString())
        {
            // Matches the level's name string, so these removals run only when it equals the
            // Oriental_1 enum name.
            RemoveObject("Terrain_props");
            RemoveObject("Waterfall Light");
            RemoveObject("Water4Example (Advanced)ReflectionSceneCamera");
            RemoveObject("Water4Example (Advanced)");
            RemoveObject("WindZone");
            RemoveObject("Directional light");
            RemoveObject("Lightprobes");
            RemoveObject("Waterfall Light");
        }

    }

    private void RemoveObject(string s)
    {
        // GameObject.Find returns only an active object with this exact name.
        GameObject gm = GameObject.Find(s);
        Debug.LogError("Debug: Server Remove " + s);
        GameObject.Destroy(gm);
    }

}
