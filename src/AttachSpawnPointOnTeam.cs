/*
 * When ClientManager raises the team-controller event, moves a cached spawn portal under this
 * nexus. It uses the blue portal if the nexus belongs to the team in control and the red one
 * otherwise, activates it, resets it to the local origin, and then disables this component.
 */
using UnityEngine;

public class AttachSpawnPointOnTeam : MonoBehaviour 
{
	GameObject spawnPointUsed = null;

	void Awake() {
		ClientManager.TheTeamControllerEvent += AttachSpawnPointDependsOnMapAndTeam;
	}

	void OnDestroy() {
		ClientManager.TheTeamControllerEvent -= AttachSpawnPointDependsOnMapAndTeam;
	}

	void AttachSpawnPointDependsOnMapAndTeam()
	{
		SpawnNexusPropertyConfigurator nexus = this.gameObject.GetComponent<SpawnNexusPropertyConfigurator>();
		
		if (nexus != null) {
			if (nexus.TheTeam != ClientManager.Singleton.TeamInControl) {
				spawnPointUsed = SpawnerCache.Singleton.PortalRed;
			}
			else {
				spawnPointUsed = SpawnerCache.Singleton.PortalBlue;
			}
		}
		
		spawnPointUsed.SetActive(true);
		AttachBaseToParent(spawnPointUsed);
		enabled = false;
	}

	void AttachBaseToParent(GameObject basePrefab)
	{
		if (basePrefab != null) {
			basePrefab.transform.parent = this.gameObject.transform;
			basePrefab.transform.localPosition = Vector3.zero;
		}
	}
}
