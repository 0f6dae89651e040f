// Mana on the game server: the army's mana refills over time after a card is played.
using System;
using Xunit;

public class ManaTests : IDisposable
{
    public void Dispose() { ServerMatch.Stop(); }

    [Fact]
    public void ManaRegeneratesAfterACardIsPlayed()
    {
        ServerMatch.Start();
        ServerSlot alice = ServerMatch.Join("alice");
        alice.ArmyPConfig.SetInitialMana(5);    // an army's start, as ServerSlot gives it (Join raised it to 50)
        ServerMatch.Use(alice, 2);              // Peasant Militia: 200 of the 500
        float left = alice.ArmyPConfig.CurrentMana;

        ServerMatch.Seconds(3);

        Assert.True(alice.ArmyPConfig.CurrentMana > left, "mana stayed at " + left);
        Assert.True(alice.ArmyPConfig.GetMaxMana() > 500f);
    }

    [Fact]
    public void MaxManaStopsAtTheCapAfterALongFrame()
    {
        ServerMatch.Start();
        ServerSlot alice = ServerMatch.Join("alice");
        Support.StepUntil(() => GameUtil.TheGameStatus == GameStatus.InProgress);
        alice.ArmyPConfig.SetInitialMana(19);
        alice.ArmyPConfig.AddMaxMana(99);       // 1999, a point below the cap of 2000

        Support.Frames(1, 1f);                  // one long frame: three steps of 0.3 seconds

        Assert.Equal(2000f, alice.ArmyPConfig.GetMaxMana());
    }
}
