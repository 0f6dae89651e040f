/*
 * Spawns AI mech squads on the server only, on a timer that starts on the first frame the game is
 * running. The first formation waits spawnStartTime, and later ones wait spawnInterval after the
 * last spawn. Each spawn is limited by the remaining spawnCount and by maxSpawnAllowed living
 * formations; OnUnitDeath frees a slot again.
 */
using UnityEngine;

public class FormationSpawner : MonoBehaviour 
{
    public ActorEnum FormationType;

    public NetEditorTeamBaseEnum TheTeamBelong;
    public float spawnStartTime; // relative time
    public float spawnCount;
    public float spawnInterval;
    public int maxSpawnAllowed;
    public int Bounty;
    public Vector3[] pathToFollow;
    
    /// <summary>
    /// Holds the start time until the first spawn, then the time of the latest spawn.
    /// </summary>
    float _lastSpawnTime;
    bool _hasStarted, _hasFirstSpawn;

    int _numberOfSpawns; //The current number of spawns,

    private void Start()
    {
        if (!GameUtil.IsServer())
            gameObject.SetActive(false);
    }

    private void Update()
    {
        if (GameUtil.TheGameStatus != GameStatus.Running)
            return;

        if (!_hasStarted)
        {
            _lastSpawnTime = Time.time;
            _hasStarted = true;
        }

        if (!_hasFirstSpawn && _lastSpawnTime + spawnStartTime < Time.time)
        {
            // Spawn first
            if (CanSpawn())
            {
                _hasFirstSpawn = true;
                SpawnFormation();
            }
        }

        // Gated on the first spawn, so later formations wait spawnInterval after it. While
        // CanSpawn fails the timer is not reset, so this check retries every frame.
        if (_hasFirstSpawn && _lastSpawnTime + spawnInterval < Time.time)
        {
            // Spawn other guys
            if (CanSpawn())
            {
                SpawnFormation();
            }
        }
    }

    //Determines whether this instance can spawn another Formation based on Count and MaxSpawnAllowed
    bool CanSpawn() 
    {
        // Example: spawnCount 3 and maxSpawnAllowed 2 spawn two formations, then wait for a death
        // before the third.
        if(spawnCount > 0 && maxSpawnAllowed > _numberOfSpawns)
        {
            return true;
        }
        return false;
    }

    //Spawns a formation in the current's object spot
     public void SpawnFormation()
    {
        //Temporary off for new map test
        if (!GameUtil.EnableAIFormation)
            return;

        GameObject go = NetEntitySystem.Singleton.SpawnNetObjectServer(NetObjectEnum.AI_Mech_Squad, gameObject.transform.position).TheObject;

        FormationPropertyConfigurator config = go.GetComponent(typeof(FormationPropertyConfigurator)) as FormationPropertyConfigurator;

        config.TheActorType = FormationType;

        // TheTeamBelong is offset by one to index the AIArmy list.
        config.SetFormationOwner(ServerSlotManager.Singleton.AIArmy[(int)TheTeamBelong - 1].gameObject);

        config.LoadInitialStat(transform.position);

        go.transform.rotation = transform.rotation;

        // Lets the formation call OnUnitDeath back on this spawner.
        config.TheFormation.TheSpawnerBelong = this;

        config.TheFormation.SetAggressiveAI(pathToFollow);

        config.TheFormation.AssociatedSizeCost = Bounty;

        // Because they cannot use effect on current battle
        GlobalEffects.Singleton.ApplyEffectsToFormation(config.TheFormation);

        // Reset only after a real spawn; the early return above leaves the counters untouched.
        _lastSpawnTime = Time.time;
        spawnCount--;
        _numberOfSpawns++;

    }

    //Called when a unit die
    public void OnUnitDeath()
    {
        _numberOfSpawns--;
    }
}
