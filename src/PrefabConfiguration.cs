/*
 * Startup component. It instantiates shared prefabs under itself, then adds either the server-only
 * data registers and the label UI root, or, on clients, a menu UI root under the "client" object.
 * UIRootLabel caches that label root.
 */
using UnityEngine;

public class PrefabConfiguration : MonoBehaviour
{
    private static GameObject _uiRootLabel;
    public static GameObject UIRootMenu;

    public void Awake()
    {
        // Runs on both server and client, before the branch.
        GameObject obj_netPrefabRegister = GameUtil.CreateGameObjectByPrefabPath("Common/NetEntity/NetPrefabRegister");
        GameUtil.AssignChildParent(obj_netPrefabRegister, this.gameObject);

        if (GameUtil.IsServer())
        {
            // CardDB is created but not parented under this object.
            GameUtil.CreateGameObjectByPrefabPath("CommonOGIG/Cards/CardDB");
            GameObject obj_skillRegister = GameUtil.CreateGameObjectByPrefabPath("Common/Skills/SkillRegister");
            GameUtil.AssignChildParent(obj_skillRegister, this.gameObject);

            GameObject obj_formationDataConfig = GameUtil.CreateGameObjectByPrefabPath("Common/GameData/FormationData");
            GameUtil.AssignChildParent(obj_formationDataConfig, this.gameObject);

            UIRootLabel = GameUtil.CreateGameObjectByPrefabPath("ServerSide/UI Root(Labels)");
            // Renaming gives the object the exact name that the UIRootLabel getter searches for.
            _uiRootLabel.name = "UI Root(Labels)";
        }
        else
        {
            Debug.LogError("********************************HELP************FIXME");
            GameObject netClient = GameObject.Find("client");
            // Without an object named "client", no menu UI root is created.
            if (netClient != null)
            {
                GameObject uiRootMenu = GameUtil.CreateGameObjectByPrefabPath("ClientSide/UIRoot_NGUI/UI Root");
                GameUtil.AssignChildParent(uiRootMenu, netClient);
                Debug.Log("UIRoot_NGUI/UI Root: " + uiRootMenu);
            }
        }
    }

    public static GameObject UIRootLabel
    {
        get
        {
            // Unity's null check is also true for destroyed objects, so the lookup by name reruns
            // then, and it may still return null.
            if (_uiRootLabel == null)
            {
                _uiRootLabel = GameObject.Find("UI Root(Labels)");
            }
            return _uiRootLabel;
        }
        set
        {
            _uiRootLabel = value;
        }
    }
}
