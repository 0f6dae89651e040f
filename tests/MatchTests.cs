// The match rules on the game server that decide it: a capture point held by one team wears the other team's base
// down, formations of opposing players that meet fight, and the team whose base falls loses, with each player's result
// saved to the database that the lobby reads.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests : IDisposable
{
    public void Dispose() { ServerMatch.Stop(); }

    static PlayerDBSummary Load(string name)
    {
        PlayerDBSummary player = new PlayerDBSummary(name, null);
        bool done = false;
        player.ExtractAccountSetting((profile, data) => done = true);
        Assert.True(Support.StepUntil(() => done, 5f));
        return player;
    }

    [Fact]
    public void TeamWhoseBaseFallsLosesAndEachResultIsSaved()
    {
        ServerMatch.Start();
        ServerSlot alice = ServerMatch.Join("alice"), bob = ServerMatch.Join("bob");
        Team bobTeam = bob.ArmyPConfig.TheArmy.TheTeam;
        Assert.NotSame(alice.ArmyPConfig.TheArmy.TheTeam, bobTeam);

        TeamManager.Singleton.DeductHealth(bobTeam.TeamKey, 1000, TeamHealthDeductEnum.NULL);
        Assert.True(Support.StepUntil(() => TeamManager.Singleton.SaveGameResultToDBEnd(), 5f));

        Assert.Equal(GameStatus.TeamDefeat, bobTeam.TheGameStatus);
        Assert.Equal(GameStatus.TeamVictory, alice.ArmyPConfig.TheArmy.TheTeam.TheGameStatus);
        PlayerDBSummary winner = Load("alice"), loser = Load("bob");
        Assert.Equal(1, winner._profileData.Win.Data);
        Assert.Equal(0, winner._profileData.Lose.Data);
        Assert.Equal(1, loser._profileData.Lose.Data);
        Assert.Equal(0, loser._profileData.Win.Data);
    }

    static bool RunUntil(Func<bool> condition, float seconds)
    {
        for (int i = 0; i < seconds * 30 && !condition(); i++) Engine.Step(1f / 30f);
        return condition();
    }

    [Fact]
    public void FormationCapturesTheCentrePointAndItWearsTheOtherBaseDown()
    {
        ServerMatch.Start();
        ServerSlot alice = ServerMatch.Join("alice"), bob = ServerMatch.Join("bob");
        Team aliceTeam = alice.ArmyPConfig.TheArmy.TheTeam, bobTeam = bob.ArmyPConfig.TheArmy.TheTeam;
        CapturePointPropertyConfigurator centre = UnityEngine.Object.FindObjectsOfType<CapturePointPropertyConfigurator>()
            .First(c => c.transform.position.magnitude < 1f);
        ServerMatch.Move(alice, ServerMatch.Summon(alice, 2), centre.transform.position);

        Assert.True(RunUntil(() => centre._ownerP.mTeam.Data == aliceTeam.TeamNetId, 90f));
        int bobHealth = bobTeam.GetTeamHealth();
        Assert.True(RunUntil(() => bobTeam.GetTeamHealth() < bobHealth, 15f));
        Assert.Equal(100, aliceTeam.GetTeamHealth());
    }

    [Fact]
    public void FormationsOfOpposingPlayersThatMeetFightUntilOneLosesMembers()
    {
        ServerMatch.Start();
        ServerSlot alice = ServerMatch.Join("alice"), bob = ServerMatch.Join("bob");
        // Ent Wardens, which strike back at whoever hits them in melee (Bark Skin), ordered to meet inside the centre
        // capture point's trigger; each order has to end before its formation fights.
        Formation aliceEnts = ServerMatch.Summon(alice, 3), bobEnts = ServerMatch.Summon(bob, 3);
        int squad = aliceEnts.PConfig.CurrentSquadCount;
        ServerMatch.Move(alice, aliceEnts, new Vector3(-2f, 0f, 0f));
        ServerMatch.Move(bob, bobEnts, new Vector3(2f, 0f, 0f));

        Assert.True(RunUntil(() => aliceEnts.PConfig.CurrentSquadCount < squad || bobEnts.PConfig.CurrentSquadCount < squad, 90f));
    }

    [Fact]
    public void FormationFreedByTheDeathOfItsReinforcingAttackerStrikesItsFoeOnceATick()
    {
        ServerMatch.Start();
        ServerSlot alice = ServerMatch.Join("alice"), bob = ServerMatch.Join("bob");
        // Ent Wardens fight Peasant Militia, and a second militia reinforces onto the Ents, side by side away from the
        // centre point; then Blood Pact sacrifices the reinforcing militia.
        Formation ents = ServerMatch.Summon(alice, 3), peasants = ServerMatch.Summon(bob, 2), militia = ServerMatch.Summon(bob, 2);
        ents.gameObject.transform.position = new Vector3(0f, 0f, 20f);
        peasants.gameObject.transform.position = militia.gameObject.transform.position = new Vector3(2f, 0f, 20f);
        MeleeEngagement melee = GameUtil.CreateGameObjectByPrefabPath("ServerSide/Combat/MeleeEngagement").GetComponent<MeleeEngagement>();
        melee.InitCombat(ents, peasants);
        melee.ReinforceCombat(militia, ents);
        ServerMatch.Use(bob, 13, militia);
        ServerMatch.Seconds(1.5f);

        Assert.True(militia.IsEliminated());
        Assert.Single(melee.Pairings, p => p.Attacker == ents && p.Defender == peasants);
    }

    [Fact]
    public void ArcherThatShootsPublishesItsTargetAsARangeTarget()
    {
        ServerMatch.Start();
        ServerSlot alice = ServerMatch.Join("alice"), bob = ServerMatch.Join("bob");
        // Archers (range 30) stand 20 from Ent Wardens, which see them (vision 25), away from the centre point.
        Formation archers = ServerMatch.Summon(alice, 1), ents = ServerMatch.Summon(bob, 3);
        ServerMatch.Move(alice, archers, new Vector3(10f, 0f, 20f));
        ServerMatch.Move(bob, ents, new Vector3(-10f, 0f, 20f));
        FormationTargetProperty target = (FormationTargetProperty)archers.PConfig.ThePropertyManager.GetProperty(typeof(FormationTargetProperty));

        Assert.True(RunUntil(() => target.mTargetFormationId.Data == ents.NetId, 90f));
        Assert.False(target.mIsMeleeTarget.Data);
    }

    [Fact]
    public void FormationSpawnedWithoutAPositionStandsAtItsTeamBase()
    {
        ServerMatch.Start();
        ServerSlot alice = ServerMatch.Join("alice");
        SpawnFormationCmd spawn = new SpawnFormationCmd();
        spawn.mFormationType.Data = (byte)ActorEnum.Peasant;
        ServerMatch.Send(alice, spawn);
        Support.Frames(1);
        Vector3 position = alice.ArmyPConfig.TheArmy.Formations.Last().gameObject.transform.position;

        Assert.Contains(ServerSlotManager.Singleton.TeamBaseObjects, b => Vector3.Distance(b.transform.position, position) < 1f);
    }

    [Fact]
    public void VisionAreaRevealsAFormationWhileTheAreasTeamHasNone()
    {
        ServerMatch.Start();
        ServerSlot alice = ServerMatch.Join("alice"), bob = ServerMatch.Join("bob");
        ServerSlot inTeam2 = alice.ArmyPConfig.TheArmy.TheTeam == TeamSight.Singleton.Team2 ? alice : bob;
        // Only the Team2 player has a formation; it stands at its base, out of sight, under a vision area of Team1.
        Formation hers = ServerMatch.Summon(inTeam2, 2);
        NetObjectInfo area = NetEntitySystem.Singleton.SpawnNetObjectServer(NetObjectEnum.SERVERAREAENTITY, hers.GetPosition(), ReservedNetID.ARENA);
        area.TheObject.GetComponent<ContactTrigger>().DurationToShutDown = float.PositiveInfinity;
        area.TheObject.GetComponent<AreaEntityPropertyConfigurator>().StartArea(TeamSight.Singleton.Team1.TeamNetId, 20f);

        Assert.True(RunUntil(() => hers.PConfig.GetVisibilityData(), 5f));
    }
}
