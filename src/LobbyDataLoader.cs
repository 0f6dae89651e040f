/*
 * Instantiates the card database prefab at startup and names it CardDB.
 */
using UnityEngine;


public class LobbyDataLoader : MonoBehaviour
{
    public GameObject CardDBPrefab;
	void Start () 
    {
        GameObject go = GameUtil.CreateGameObjectByPrefab(CardDBPrefab);
        go.name = "CardDB";
	}
}
