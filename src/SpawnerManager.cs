/*
 * Spawns the server-side net objects described by editor spawner components, mapping each editor
 * type to a net object type and copying position, rotation and settings. Spawners with a reserved
 * net id are counted, and when the count reaches RESERVERID - 1, the move-range marker is spawned
 * with its own reserved id and the net list is sorted by net id. Team bases are passed on to
 * ServerSlotManager.
 */
using UnityEngine;

public class SpawnerManager
{
	int ReservedSpawnedNum = 0;
    public static SpawnerManager Singleton = new SpawnerManager();

	public SpawnerManager()
	{
		// The constructor overwrites Singleton, so the most recently built instance becomes the
		// shared one.
		Singleton = this;
	}

	public bool AreBaseReady()
	{
		// Exact equality: if RESERVERID were 10, ready would hold only after the ninth reserved
		// spawner, and a tenth would make it false again.
		return ReservedSpawnedNum == (NetEntitySystem.RESERVERID - 1 );
	}
	internal void AddNetEntitySpawner(NetEntitySpawner nes)
	{
		ReservedNetID rnet = nes.GetReserveredNetId();
		if(rnet != ReservedNetID.INVALID)
		{
			this.StartSpawn(nes);
			this.ReservedSpawnedNum ++;
			// Checked after each reserved spawner, so the marker spawn and the sort happen once,
			// when the count first reaches the target.
			if(AreBaseReady())
			{
				NetObjectEnum tempEnum = NetObjectEnum.MoveRangeMarker;
				//--------------------------------------------
				NetObjectInfo noi = NetEntitySystem.Singleton.SpawnNetObjectServer(tempEnum, Vector3.zero, ReservedNetID.MOVE_RANGE_INDICATOR);
				// Ascending order by net id; equal ids compare as 0.
				NetEntitySystem.Singleton.NetList.Sort(delegate(NetObjectInfo x, NetObjectInfo y) {
					if(x.TheInfo.NetId < y.TheInfo.NetId) return -1;
					if(x.TheInfo.NetId > y.TheInfo.NetId) return 1;
					return 0;
				});
			}
		}
		else
		{
			//No Reserved
			this.StartSpawn(nes);
		}
	}
	
	private void StartSpawn(NetEntitySpawner nes)
	{
		// Types other than these four return without spawning, but a reserved spawner of such a
		// type is still counted by the caller.
		NetObjectEnum tempEnum = NetObjectEnum.INVALID;
		if (nes.TheNetType == NetEditorTypeEnum.TeamBase)
		{
			tempEnum = NetObjectEnum.SpawnNexus;
			
		}
		else if (nes.TheNetType == NetEditorTypeEnum.Building)
		{
			tempEnum = NetObjectEnum.Building;
		}
		else if (nes.TheNetType == NetEditorTypeEnum.TerrainTrigger)
		{
			tempEnum = NetObjectEnum.TerrainTrigger;
		}else if (nes.TheNetType == NetEditorTypeEnum.CapturePoint)
		{
			tempEnum = NetObjectEnum.CapturePoint;
		}
		else
		{
			//Some object we are not going to spawn
			return;
		}

		//-------- Step 2 : Extract Input Parameter From Editor ----------
		Vector3 respawn = nes.gameObject.transform.position;
		Quaternion rotation = nes.gameObject.transform.rotation;
		ReservedNetID rnet = nes.GetReserveredNetId();
		//== == == == == == == == == == == == == == == == == == == == == 
		
		NetObjectInfo noi = NetEntitySystem.Singleton.SpawnNetObjectServer(tempEnum, respawn, rnet);
		// The configurator reads the editor spawner's parameters before the object's position and
		// rotation are set again below.
		noi.TheConfigurator.ReadConfigParameter(nes);
		
		GameObject newObject = noi.TheObject;
		newObject.transform.position = respawn;
		newObject.transform.rotation = rotation;
		if(nes.TheNetType == NetEditorTypeEnum.TeamBase)
		{
			SpawnNexusPropertyConfigurator spawnNexus;
			spawnNexus = newObject.GetComponent(typeof(SpawnNexusPropertyConfigurator)) as SpawnNexusPropertyConfigurator;
			// Team bases start at health 100 and take the spawner's team; AddSpawnBase then
			// registers them and may create an AI army for them.
			spawnNexus.SetInitialHealth(100);
			spawnNexus.TheTeamBelong = nes.TheTeamBelong;
			ServerSlotManager.Singleton.AddSpawnBase(newObject);
		}
		else if (nes.TheNetType == NetEditorTypeEnum.TerrainTrigger)
		{
			// Triggers also take the spawner's scale, and triggers and capture points take its
			// tag.
			newObject.transform.localScale = nes.transform.localScale;
			newObject.tag = nes.tag;
		}
		else if (nes.TheNetType == NetEditorTypeEnum.CapturePoint)
		{
			newObject.tag = nes.tag;
		}
	}
}
