/*
 *  Team is a abstract representational data structure for Controller during server game
 */
using System.Collections; using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Groups a spawn base's armies for a server game. The constructor registers the team with
/// TeamManager, and the team's net id doubles as its TeamBaseEnum key. It counts AI armies
/// separately so that human armies get indices that skip them. Health and game status are forwarded
/// to the spawn nexus configurator, and health deductions are also broadcast to message-channel
/// clients. Database saves fan out to each army, and GetAliveTroop refills one reused list on each
/// call.
/// </summary>
public class Team
{
    public GameObject gameObject;

    // Children
    private List<Army> _armys;

    // Accessor
    private SpawnNexusPropertyConfigurator _pConfig;
    private NetInfo _netInfo;
    /// <summary>
    /// Number of AI armies added so far; AddArmy subtracts it to give human armies consecutive
    /// indices.
    /// </summary>
    private int _aiNum;

    List<FormationPropertyConfigurator> aliveTroops = new List<FormationPropertyConfigurator>();

    public Team(GameObject mBase, SpawnNexusPropertyConfigurator spc)
    {
        gameObject = mBase;
        _armys = new List<Army>();
        _pConfig = spc;
        _netInfo = gameObject.GetComponent(typeof(NetInfo)) as NetInfo;
        TeamManager.Singleton.AddTeam(this);
        _aiNum = 0;
    }

    public int TeamNetId { get { return _netInfo.NetId; } }
    /// <summary>
    /// The net id is cast straight to the enum, so the team key equals the net id.
    /// </summary>
    public TeamBaseEnum TeamKey { get { return (TeamBaseEnum)(TeamNetId); } }
    public List<Army> GetArmys() { return _armys; }
    public SpawnNexusPropertyConfigurator PConfig { get { return _pConfig; } }

    /// <summary>
    /// Returns -1 for a new AI army. A new human army gets its position minus the AI armies so far,
    /// so an AI army followed by a human army gives 0. A repeated add returns its index minus all
    /// current AI armies.
    /// </summary>
    internal int AddArmy(Army army, bool isAI)
    {
        int index = _armys.IndexOf(army);
        if (index >= 0)
        {
            Debug.LogWarning("***************Army already exist!");
            return index - _aiNum;
        }

        _armys.Add(army);
        if (isAI)
        {
            _aiNum++;
            return -1;
        }
        return _armys.Count - 1 - _aiNum;
    }

    internal bool IsFriendly(FormationPropertyConfigurator fpc)
    {
        // Compares the formation's army team to this team by reference.
        if (fpc.TheFormation.TheArmy.TheTeam == this)
            return true;
        return false;
    }

    public GameStatus TheGameStatus { get; set; }
    internal void SetGameStatus(GameStatus gameStatus)
    {
        TheGameStatus = gameStatus;
        PConfig.SetGameStatus(gameStatus);
    }

    public int GetTeamHealth()
    {
        return (int)_pConfig.HealthP.mCurrentHealth.Data;
    }

    public void DeductHealth(int value, TeamHealthDeductEnum tde, ActorEnum ae = ActorEnum.NULL)
    {
        // A value of zero is ignored entirely; a NULL deduction type lowers health without telling
        // clients.
        if (value == 0)
            return;
        PConfig.DeductHealth(value);
        if (tde != TeamHealthDeductEnum.NULL)
        {
            TeamHealthDeductionCmd thdc = new TeamHealthDeductionCmd();

            thdc.mTargetTeam.Data = (byte)this.TeamNetId;
            // Value and actor are sent as bytes, so only their low 8 bits reach clients.
            thdc.mDeductValue.Data = (byte)value;
            thdc.mDeductType.Data = (byte)tde;
            thdc.mActor.Data = (byte)ae;


            for (int i = 0; i < ConnectionPairSystem.Singleton.AllConnections.Count; i++)
            {

                ConnectionSlot cs = ConnectionPairSystem.Singleton.AllConnections[i];
                // Only message-channel connections receive the deduction.
                if (cs.TheChannelType == NetChannel.Message)
                {
                    cs.TheNetworkComponent.SendToClient(thdc);
                }
            }
        }
    }

    internal bool IsTeam1()
    {
        return TeamKey == TeamBaseEnum.TeamSelf;
    }

    internal void SaveGameToDB()
    {
        for (int i = 0; i < _armys.Count; i++)
        {
            _armys[i].SaveToDB(TheGameStatus);
        }
    }

    /// <summary>
    /// Returns false at the first army that reports not finished; returns true only when every army
    /// does.
    /// </summary>
    internal bool SaveGameToDBEnd()
    {
        for (int i = 0; i < _armys.Count; i++)
        {
            if (!_armys[i].SaveGameToDBEnd())
                return false;
        }

        return true;
    }

    /// <summary>
    /// Returns the shared list, cleared and refilled here, so a result held from an earlier call
    /// changes too.
    /// </summary>
    public List<FormationPropertyConfigurator> GetAliveTroop()
    {
        aliveTroops.Clear();

        for (int i = 0; i < _armys.Count; i++)
        {
            for (int j = 0; j < _armys[i].Formations.Count; j++)
            {
                FormationPropertyConfigurator f = _armys[i].Formations[j].PConfig;
                if (!f.IsDead())
                {
                    aliveTroops.Add(_armys[i].Formations[j].PConfig);
                }
            }
        }
        return aliveTroops;
    }
}
