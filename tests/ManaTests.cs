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
}
