using System;
using UnityEngine;

/// <summary>
/// Process-wide state of the running program (which application, platform and game status) and
/// small helpers for prefabs, layers, the navmesh, the in-game control lock and logging.
/// </summary>
public static class GameUtil
{
    public static ApplicationEnum TheApplication;
    public static AppMode TheAppMode = Configuration.Singleton.TheAppMode;
    public static PlatFormTarget ThePlatForm = Configuration.Singleton.ThePlatForm;
    public static GameRegion CurrentRegion = GameRegion.US;
    public static GameStatus TheGameStatus = GameStatus.Waiting;

    // Never null: on a PC nothing signs in to PSN, so the account stays unverified.
    public static PS4Account ThePS4Account = new PS4Account();

    public static GameObject MainCamera;
    public static ActorEnum CurrentActorEnum = ActorEnum.Unit_Infantry_Archer;

    // Debug switches.
    public static bool EnableLog = true;
    public static bool EnableAIFormation = false;
    public static bool ArtiestMapMode = false;
    public static bool DisplayDebugUI = false;

    // A deck is the champion (a unit card, first) and 40 normal cards.
    public const int TotalDeckSize = 41;
    public const int NormalCardStackLimit = 10;
    public static ushort[] starterDeck1 = StarterDeck(3, 1, 2, 5, 6, 8);
    public static ushort[] starterDeck2 = StarterDeck(1, 2, 4, 7, 9, 10);

    static ushort[] StarterDeck(ushort champion, params ushort[] normals)
    {
        ushort[] deck = new ushort[TotalDeckSize];
        deck[0] = champion;
        for (int i = 1; i < TotalDeckSize; i++)
        {
            deck[i] = normals[(i - 1) % normals.Length];
        }
        return deck;
    }

    /// <summary>
    /// The lobby and the game server are the server programs; everything else runs as a client.
    /// </summary>
    public static bool IsServer()
    {
        return TheApplication == ApplicationEnum.Server || TheApplication == ApplicationEnum.Lobby;
    }

    public static bool IsClient()
    {
        return !IsServer();
    }

    public static int GetLayerMask(LayerEnum layer)
    {
        return 1 << (int)layer;
    }

    public static int GetNavigationLayerMask(NavigationLayerEnum layers)
    {
        return (int)layers;
    }

    public static GameObject CreateGameObjectByPrefab(GameObject prefab)
    {
        return UnityEngine.Object.Instantiate(prefab) as GameObject;
    }

    public static GameObject CreateGameObjectByPrefabPath(string path)
    {
        return UnityEngine.Object.Instantiate(Resources.Load(path)) as GameObject;
    }

    /// <summary>
    /// Creates an object that carries a NavMeshAgent at the nearest navmesh point, so the agent starts on the mesh.
    /// </summary>
    public static GameObject CreateNavGameObjectByPrefabPath(string path, Vector3 position, Quaternion rotation)
    {
        NavMeshHit hit;
        if (NavMesh.SamplePosition(position, out hit, 10f, NavMesh.AllAreas))
        {
            position = hit.position;
        }
        return UnityEngine.Object.Instantiate(Resources.Load(path), position, rotation) as GameObject;
    }

    public static void AssignChildParent(GameObject child, GameObject parent)
    {
        child.transform.parent = parent == null ? null : parent.transform;
    }

    public static GameObject FindObject(string name)
    {
        GameObject go = GameObject.Find(name);
        return go != null ? go : new GameObject(name);
    }

    public static void SetActive(GameObject go, bool active)
    {
        if (go.activeSelf != active)
        {
            go.SetActive(active);
        }
    }

    public static bool IsPositionOnNavmesh(Vector3 position, int navMask)
    {
        NavMeshHit hit;
        return NavMesh.SamplePosition(position, out hit, 1f, navMask);
    }

    public static void WarpNavAgentPos(GameObject go, Vector3 position)
    {
        NavMeshAgent agent = go.GetComponent(typeof(NavMeshAgent)) as NavMeshAgent;
        if (agent != null)
        {
            agent.Warp(position);
        }
        else
        {
            go.transform.position = position;
        }
    }

    #region In-game control lock
    // Every menu or screen that takes the controls away holds one lock until it gives them back.
    static int _controlLocks;

    public static bool IsInGameControlAvailable
    {
        get { return _controlLocks == 0; }
    }

    public static void RemoveInGameControl()
    {
        _controlLocks++;
    }

    public static void ReturnInGameControl()
    {
        if (_controlLocks > 0)
        {
            _controlLocks--;
        }
    }

    public static void ResetInGameControlLock()
    {
        _controlLocks = 0;
    }
    #endregion

    #region Logs
    public static event Action<string> ClientMsgLog;
    public static event Action OnGUIEvent;

    // The last line sent to the client's screen; the same line is not sent again until it changes.
    static string _lastClientMsg;

    public static void Log(string msg)
    {
        if (!EnableLog)
        {
            return;
        }
        Debug.Log(msg);
        if (ClientMsgLog != null && msg != _lastClientMsg)
        {
            _lastClientMsg = msg;
            ClientMsgLog(msg);
        }
    }

    public static void ClearLastBuffer()
    {
        _lastClientMsg = null;
    }

    static void LogColor(string color, string msg)
    {
        if (EnableLog)
        {
            Debug.Log("<color=" + color + ">" + msg + "</color>");
        }
    }

    public static void Log1Red(string msg) { LogColor("red", msg); }
    public static void Log2Cyan(string msg) { LogColor("cyan", msg); }
    public static void Log3Green(string msg) { LogColor("green", msg); }
    public static void Log4Yellow(string msg) { LogColor("yellow", msg); }

    public static void LogError(string msg)
    {
        Debug.LogError(msg);
    }

    /// <summary>
    /// Draws the IMGUI panels registered on OnGUIEvent; called from a camera UI's OnGUI.
    /// </summary>
    public static void UpdateUI()
    {
        if (OnGUIEvent != null)
        {
            OnGUIEvent();
        }
    }
    #endregion

    public static string ToString(float value)
    {
        return StringUtil.IntToStr(Mathf.RoundToInt(value));
    }
}
