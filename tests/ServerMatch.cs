// Test helper: a game server's match built in-process the way the program builds it. The Server scene (no lobby, with
// the database) loads the default map; a player whose deck the lobby saved joins as ServerSlotManager.OnPlayerLogin
// joins a client, so ServerSlot logs in, spawns the army and deals the hand from the database; cards reach the hand and
// are used, and skills are cast, through the commands that the player's connection object (InputReciever) handles.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

static class ServerMatch
{
    static int s_NextPlayer = 1;

    public static void Start()
    {
        // What a new server process starts without: the last match's listener, players, teams and map-wide auras.
        Stop();
        ServerSlotManager.Singleton.PlayerSlotMap.Clear();
        ServerSlotManager.Singleton.TeamBaseObjects.Clear();
        TeamManager.Singleton.Reset();
        GlobalEffects.Singleton.TheGlobalAuras.Clear();
        Support.Fresh(ApplicationEnum.Server);
        Configuration.Singleton.UseLobby = false;
        Configuration.Singleton.ServerConnectToDB = true;
        Application.LoadLevel("Server");
        Engine.Step();
        Object.FindObjectOfType<uLinkSimpleServer>().port = Support.FreePort();
        if (!Support.StepUntil(() => ServerSlotManager.Singleton.TeamBaseObjects.Count == 2))
            throw new System.InvalidOperationException("the map spawned no team bases");
    }

    public static void Stop() { uLink.Network.Disconnect(); }

    /// <summary>A player joins with a deck of the Archer champion and 40 Peasant Militia (or fewer), and 50 mana to spend.</summary>
    public static ServerSlot Join(string name, int militia = 40)
    {
        PlayerDBSummary account = new PlayerDBSummary(name, null);
        CardsCmd deck = new CardsCmd();
        deck.mList.Data.Add(new CardIDCount(1, 1));
        deck.mList.Data.Add(new CardIDCount(2, militia));
        account.OnUpdateCardsInLobby(deck);
        Support.Frames(2);
        // As OnPlayerLogin does for a new connection with this name and password in its login data.
        uLink.NetworkPlayer player = new uLink.NetworkPlayer(1000 + s_NextPlayer++);
        ServerSlot slot = new ServerSlot(player, name, "pwd", 0);
        ServerSlotManager.Singleton.PlayerSlotMap.Add(player, slot);
        if (!Support.StepUntil(() => slot.ArmyPConfig != null && Hand(slot).Count() == 5))
            throw new System.InvalidOperationException(name + " got no army or hand");
        slot.ArmyPConfig.SetInitialMana(50);
        return slot;
    }

    public static IEnumerable<CardInstanceProperty> Hand(ServerSlot slot)
    {
        return slot.ArmyPConfig.TheCardHandAgent.AllMyCards.Where(c => c.mCardStatus.Data == (byte)CardStatus.InHand);
    }

    public static void Send(ServerSlot slot, NetCmd cmd)
    {
        slot.ConnectObject.GetComponent<InputReciever>().HandleCmd(cmd);
    }

    /// <summary>Draws the card into the hand (the debug draw command) and uses it on a formation, or at a position.</summary>
    public static CardInstanceProperty Use(ServerSlot slot, ushort cardId, Formation target = null, Vector3 position = default(Vector3))
    {
        CardInstanceProperty cip = Hand(slot).First(c => !c.IsChampionCard());
        DebugDrawCardCmd draw = new DebugDrawCardCmd();
        draw.mIndex.Data = (byte)cardId;
        draw.mUseIndex.Data = cip.mIndex.Data;
        Send(slot, draw);
        Support.StepUntil(() => cip.mCardStatus.Data == (byte)CardStatus.InHand);
        UseCardCmd use = new UseCardCmd();
        use.mIndex.Data = cip.mIndex.Data;
        use.mTarget.Data = (short)(target == null ? 0 : target.NetId);
        use.mPosition.Data = target == null ? position : target.gameObject.transform.position;
        Send(slot, use);
        Support.Frames(1);
        return cip;
    }

    public static Formation Summon(ServerSlot slot, ushort cardId)
    {
        Use(slot, cardId);
        return slot.ArmyPConfig.TheArmy.Formations.Last();
    }

    public static void CastActiveSkill(ServerSlot slot, Formation caster, Formation target)
    {
        UseActiveSkillCmd cmd = new UseActiveSkillCmd();
        cmd.mFormationNetId.Data = (short)caster.NetId;
        cmd.mTarget.Data = (short)target.NetId;
        Send(slot, cmd);
        Support.Frames(2);
    }

    public static void Move(ServerSlot slot, Formation formation, Vector3 position)
    {
        FormationMoveToCmd move = new FormationMoveToCmd();
        move.mNetid.Data = (short)formation.NetId;
        move.mPos.Data = position;
        Send(slot, move);
    }

    public static void Seconds(float seconds) { Support.Frames(Mathf.RoundToInt(seconds * 30)); }
}
