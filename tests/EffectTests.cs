// One test per effect family, each through the game server's own path: a card used from the hand (or a formation's
// skill) to the state of the formations it reaches. Health is the unit's stat x 100 (Peasant 1000, Archer 800, Ent
// 2000); at full morale a hit deals its damage unchanged.
using System;
using UnityEngine;
using Xunit;

public class EffectTests : IDisposable
{
    readonly ServerSlot alice, bob;

    public EffectTests()
    {
        ServerMatch.Start();
        alice = ServerMatch.Join("alice");
        bob = ServerMatch.Join("bob");
    }

    public void Dispose() { ServerMatch.Stop(); }

    [Fact]
    public void UnitCardSummonsItsFormationAtTheOwnersBase()
    {
        CardInstanceProperty card = ServerMatch.Use(alice, 2);

        Formation peasants = Assert.Single(alice.ArmyPConfig.TheArmy.Formations);
        Assert.Equal(ActorEnum.Peasant, peasants.TheActorType);
        Assert.Equal(1000f, peasants.GetHealth());
        Assert.Same(alice.ArmyPConfig.TheArmy, peasants.TheArmy);
        Vector3 home = alice.ArmyPConfig.TheArmy.TheTeam.gameObject.transform.position;
        Assert.True((home - peasants.gameObject.transform.position).magnitude < 5f);
        Assert.Equal(5000f - 200f, alice.ArmyPConfig.CurrentMana);
        Assert.Equal((byte)CardStatus.Used, card.mCardStatus.Data);
        Assert.Empty(bob.ArmyPConfig.TheArmy.Formations);
    }

    [Fact]
    public void InstantDamageHitsHostilesInTheAreaAndHealingRestoresUpToMaxHealth()
    {
        Formation mine = ServerMatch.Summon(alice, 2);
        Formation theirs = ServerMatch.Summon(bob, 2);

        ServerMatch.Use(alice, 5, mine);     // Fireball on her own formation: it hits hostiles only
        Assert.Equal(1000f, mine.GetHealth());
        ServerMatch.Use(alice, 5, theirs);   // Fireball: 300
        Assert.Equal(700f, theirs.GetHealth());

        ServerMatch.Use(bob, 6, theirs);     // Healing Rain: 400, capped at 1000
        Assert.Equal(1000f, theirs.GetHealth());
    }

    [Fact]
    public void DurationalStatusHoldsForItsDurationThenGoes()
    {
        Formation theirs = ServerMatch.Summon(bob, 2);

        ServerMatch.Use(alice, 7, theirs);   // Terror: fear for 8 s
        Assert.True(theirs.PConfig.HasFear());
        ServerMatch.Seconds(7.5f);
        Assert.True(theirs.PConfig.HasFear());
        ServerMatch.Seconds(1f);
        Assert.False(theirs.PConfig.HasFear());
    }

    [Fact]
    public void OnBeingDamagedBuffFiresItsChildEffectOnTheAttacker()
    {
        Formation mine = ServerMatch.Summon(alice, 2);
        Formation ent = ServerMatch.Summon(bob, 3);

        ServerMatch.Use(alice, 12, mine);    // Thorn Skin: whoever damages it takes 50
        ServerMatch.CastActiveSkill(bob, ent, mine);   // the Ent's Root Slam: 200 around the target

        Assert.Equal(800f, mine.GetHealth());
        Assert.Equal(1950f, ent.GetHealth());
    }

    [Fact]
    public void MapWideAuraGivesItsChildEffectToEveryOtherFriendlyFormation()
    {
        Formation bearer = ServerMatch.Summon(alice, 2);
        Formation archers = ServerMatch.Summon(alice, 1);
        Formation theirs = ServerMatch.Summon(bob, 2);

        ServerMatch.Use(alice, 9, bearer);   // War Banner: melee resistance to the others

        Assert.True(archers.PConfig.TheBuffAgent.IsMeleeResist());
        Assert.False(bearer.PConfig.TheBuffAgent.IsMeleeResist());
        Assert.False(theirs.PConfig.TheBuffAgent.IsMeleeResist());
    }

    [Fact]
    public void OverTimeEffectTicksEverySecondForItsDuration()
    {
        Formation theirs = ServerMatch.Summon(bob, 2);

        ServerMatch.Use(alice, 10, theirs);  // Plague Cloud: 40 a second for 10 s
        ServerMatch.Seconds(3.5f);
        Assert.Equal(1000f - 3 * 40f, theirs.GetHealth());
        ServerMatch.Seconds(9f);
        Assert.Equal(1000f - 10 * 40f, theirs.GetHealth());
    }
}
