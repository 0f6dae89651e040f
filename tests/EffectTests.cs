// One test per effect family, each through the game server's own path: a card used from the hand (or a formation's
// skill) to the state of the formations it reaches. Health is the unit's stat x 100 (Peasant 1000, Archer 800, Ent
// 2000); at full morale a hit deals its damage unchanged.
using System;
using System.Linq;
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
    public void UnitCardSummonsItsFormationAtTheOwnersBaseAndACopyLastsItsLifespan()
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

        ServerMatch.Use(alice, 8, peasants);   // Reinforce: a copy of them for 30 s
        Formation copy = alice.ArmyPConfig.TheArmy.Formations.Last();
        Assert.NotSame(peasants, copy);
        Assert.Equal(ActorEnum.Peasant, copy.TheActorType);
        ServerMatch.Seconds(31);
        Assert.True(copy.IsEliminated());
        Assert.False(peasants.IsEliminated());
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
    public void InstantEffectsKillUnitsSacrificeBreakMoraleAndRecall()
    {
        Formation mine = ServerMatch.Summon(alice, 2);
        Formation peasants = ServerMatch.Summon(bob, 2);
        Formation villagers = ServerMatch.Summon(bob, 11);

        ServerMatch.Use(alice, 33, peasants);   // Cannon: kills two of the six
        Assert.Equal(4, peasants.PConfig.CurrentSquadCount);
        ServerMatch.Use(alice, 13, mine);       // Blood Pact: 400 to hostiles that cost less than the sacrifice
        Assert.True(mine.IsEliminated());
        Assert.Equal(600f, villagers.GetHealth());
        Assert.Equal(4, peasants.PConfig.CurrentSquadCount);
        Assert.Equal(100, alice.ArmyPConfig.TheArmy.TheTeam.GetTeamHealth());
        ServerMatch.Use(alice, 35, peasants);   // War Cry: 30 morale
        Assert.Equal(70f, peasants.PConfig.GetMorale());

        Vector3 home = bob.ArmyPConfig.TheArmy.TheTeam.gameObject.transform.position;
        ServerMatch.Move(bob, villagers, Vector3.zero);
        ServerMatch.Seconds(5f);
        Assert.True((home - villagers.GetPosition()).magnitude > 15f);
        ServerMatch.Use(bob, 19, villagers);    // Portal: back to the base
        Assert.True((home - villagers.GetPosition()).magnitude < 5f);
    }

    [Fact]
    public void DurationalStatusHoldsForItsDurationThenGoes()
    {
        Formation theirs = ServerMatch.Summon(bob, 2);
        Formation ent = ServerMatch.Summon(bob, 3);
        FormationBuffAgent buffs = theirs.PConfig.TheBuffAgent;

        ServerMatch.Use(alice, 22, theirs);  // Lockdown: neither ambush nor healing for 30 s
        ServerMatch.Use(alice, 24, theirs);  // Flare: revealed for 20 s
        ServerMatch.Use(bob, 21, theirs);    // BanSteel: double damage to formations worth more than 3, for 30 s
        ServerMatch.Use(bob, 7, theirs);     // Terror: fear for 8 s
        Assert.True(theirs.PConfig.HasFear());
        Assert.False(buffs.CanAmbush() || buffs.CanHeal());
        Assert.True(theirs.IsRevealed);
        Assert.Equal(2f, buffs.GetDamageMultiplier(ent));
        Assert.Equal(1f, buffs.GetDamageMultiplier(theirs));
        ServerMatch.Seconds(7.5f);
        Assert.True(theirs.PConfig.HasFear());
        ServerMatch.Seconds(1f);
        Assert.False(theirs.PConfig.HasFear());
        ServerMatch.Seconds(21f);
        Assert.True(buffs.CanAmbush() && buffs.CanHeal());
        Assert.False(theirs.IsRevealed);
        Assert.Equal(1f, buffs.GetDamageMultiplier(ent));
    }

    [Fact]
    public void WardsTurnHostileCardsAwayForTheirDuration()
    {
        Formation warded = ServerMatch.Summon(alice, 2);
        Formation shielded = ServerMatch.Summon(alice, 3);

        ServerMatch.Use(bob, 5, warded);          // Fireball: 300 to both
        ServerMatch.Use(alice, 20, warded);       // Spell Ward for 15 s
        ServerMatch.Use(alice, 25, shielded);     // Divine Shield for 20 s: each block restores 200
        ServerMatch.Use(bob, 5, warded);
        Assert.Equal(700f, warded.GetHealth());
        Assert.Equal(1900f, shielded.GetHealth());
        ServerMatch.Seconds(21f);
        ServerMatch.Use(bob, 5, warded);
        Assert.Equal(400f, warded.GetHealth());
        Assert.Equal(1600f, shielded.GetHealth());
    }

    [Fact]
    public void EventBuffsFireTheirChildEffectsOnTheirEvent()
    {
        Formation mine = ServerMatch.Summon(alice, 2);
        Formation ent = ServerMatch.Summon(bob, 3);
        FormationBuffAgent entBuffs = ent.PConfig.TheBuffAgent;

        ServerMatch.Use(alice, 12, mine);    // Thorn Skin: whoever damages it takes 50
        ServerMatch.Use(alice, 34, mine);    // Spiked Shields: and half the damage back
        ServerMatch.CastActiveSkill(bob, ent, mine);   // the Ent's Root Slam: 200 around the target
        Assert.Equal(800f, mine.GetHealth());
        Assert.Equal(2000f - 50f - 100f, ent.GetHealth());

        ServerMatch.Use(bob, 30, ent);       // Blood Magic: each Fire spell gives it lifesteal
        Assert.Equal(0f, entBuffs.LifeStealRatio);
        ServerMatch.Use(bob, 5, mine);       // Fireball
        Assert.Equal(0.5f, entBuffs.LifeStealRatio);

        ServerMatch.Use(bob, 36, ent);       // Vengeance: a friendly death gives 1.5 times damage against more squads
        Formation six = ServerMatch.Summon(alice, 2);
        Assert.Equal(1f, entBuffs.GetDamageMultiplier(six));
        ServerMatch.Use(bob, 13, ServerMatch.Summon(bob, 2));   // Blood Pact sacrifices a formation
        ServerMatch.Seconds(0.1f);
        Assert.Equal(1.5f, entBuffs.GetDamageMultiplier(six));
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

    [Fact]
    public void ConditionBuffsHoldTheirChildEffectsWhileTheConditionHolds()
    {
        Formation mine = ServerMatch.Summon(alice, 2);
        FormationBuffAgent buffs = mine.PConfig.TheBuffAgent;

        ServerMatch.Use(alice, 29, mine);    // Spirit Walk: ethereal while it moves
        ServerMatch.Use(alice, 18, mine);    // Capturing: dodges on a capture point
        ServerMatch.Use(alice, 37, mine);    // Lone Raider: razes with no friend within 15
        Assert.True(buffs.HasRaze());
        Assert.False(buffs.IsEthereal() || buffs.GetDodge() > 0);
        ServerMatch.Move(alice, mine, new Vector3(2f, 0f, 2f));   // onto the centre point
        ServerMatch.Seconds(1f);
        Assert.True(buffs.IsEthereal());
        Assert.Equal(0, buffs.GetDodge());
        ServerMatch.Seconds(15f);
        Assert.Equal(30, buffs.GetDodge());

        Formation ent = ServerMatch.Summon(alice, 3);
        ServerMatch.Seconds(10f);            // a new formation is idle and out of combat after 10 s
        ServerMatch.Use(alice, 27, ent);     // Dig In: no damage while idle and out of combat
        ServerMatch.Use(alice, 26, ent);     // Bulwark Oath: the Ent has Bulwark, so no hostile durational effects
        ServerMatch.Use(alice, 26, mine);
        ServerMatch.Use(bob, 22, ent);       // Lockdown
        ServerMatch.Use(bob, 22, mine);
        Assert.True(ent.PConfig.TheBuffAgent.CanHeal());
        Assert.False(buffs.CanHeal());
        ServerMatch.Use(bob, 5, ent);        // Fireball: no damage, but the Ent is in combat now
        ServerMatch.Use(bob, 5, ent);
        Assert.Equal(1700f, ent.GetHealth());
    }

    [Fact]
    public void HandEffectsChangeTheCardsInTheHand()
    {
        CardInstanceProperty champion = ServerMatch.Hand(alice).First(c => c.IsChampionCard());
        UseCardCmd use = new UseCardCmd();
        use.mIndex.Data = champion.mIndex.Data;
        ServerMatch.Send(alice, use);
        Assert.Equal((byte)CardStatus.Used, champion.mCardStatus.Data);
        ServerMatch.Use(alice, 17);          // Rally: the champion card is back
        Assert.Equal((byte)CardStatus.InHand, champion.mCardStatus.Data);

        ServerMatch.Use(alice, 14);          // Levy: the others cost 1 less, their units last 60 s
        ServerMatch.Use(alice, 15);          // Battle Orders: the others target any formation
        CardInstanceProperty militia = ServerMatch.Hand(alice).First(c => !c.IsChampionCard() && c.HasAlteredLifespan());
        Assert.Equal(1, militia.mCardCost.Data);
        Assert.Equal((byte)Targeting.TARGET_FORMATION_ALL, militia.mTargeting.Data);
        use.mIndex.Data = militia.mIndex.Data;
        float mana = alice.ArmyPConfig.CurrentMana;
        ServerMatch.Send(alice, use);
        Formation summoned = alice.ArmyPConfig.TheArmy.Formations.Last();
        Assert.Equal(mana - 100f, alice.ArmyPConfig.CurrentMana);
        ServerMatch.Seconds(61f);
        Assert.True(summoned.IsEliminated());

        ServerMatch.Use(alice, 16);          // Call to Arms: the next card is a Neutral unit card
        ServerMatch.Seconds(1.5f);
        Assert.Equal(5, ServerMatch.Hand(alice).Count());
    }

    [Fact]
    public void DeckReshuffledWhileTheChampionCoolsDownLeavesTheChampionOut()
    {
        ServerSlot carol = ServerMatch.Join("carol", 5);   // the champion and 4 militia in the hand, 1 in the deck
        CardInstanceProperty champion = ServerMatch.Hand(carol).First(c => c.IsChampionCard());
        UseCardCmd use = new UseCardCmd();
        foreach (CardInstanceProperty card in new[] { champion }.Concat(ServerMatch.Hand(carol).Where(c => c != champion).Take(2)).ToList())
        {
            use.mIndex.Data = card.mIndex.Data;
            ServerMatch.Send(carol, use);
        }
        ServerMatch.Seconds(1.5f);           // the two used militia are replaced: the last card of the deck, then a reshuffle

        Assert.Equal((byte)CardStatus.Used, champion.mCardStatus.Data);
        Assert.DoesNotContain(champion, carol.ArmyPConfig.TheCardHandAgent.ServerCardsInDeck);
    }
}
