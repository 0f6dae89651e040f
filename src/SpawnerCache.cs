/*
 * Publishes the last instance to wake through a static field, so other code can reach the two
 * portal prefabs assigned on it.
 */
using UnityEngine;

public class SpawnerCache : MonoBehaviour 
{
	public static SpawnerCache Singleton;

	public GameObject PortalBlue;
	public GameObject PortalRed;

	void Awake () 
	{
		Singleton = this;
	}


	void Start () 
	{
	
	}


	void Update () 
	{
	
	}
}
