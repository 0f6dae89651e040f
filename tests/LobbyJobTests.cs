using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

// The lobby's jobs for a new player (starter deck 1, 500 gold), driven through the client's menus as a user does.
public class LobbyJobTests
{
    static readonly string[] Login = { "wait 2", "click Account1", "click LoginButton", "wait 3", "click Deck1", "wait 2", "key L", "wait 1" };

    // With logins 2, the player logs in again from a new client after the first session; check sees the second one.
    static void Run(string[] commands, Action<StringWriter, StringWriter> check, int logins = 1)
    {
        string db = Support.Fresh(ApplicationEnum.CLIENT);
        int port, serverPort;
        string resources = Support.ResourcesOnFreePorts(out port, out serverPort);
        StringWriter lobbyOut = new StringWriter(), clientOut = new StringWriter();
        Process lobby = Support.StartHost("lobby", resources, db, lobbyOut), client = null;
        try
        {
            Assert.True(Support.WaitFor(lobbyOut, "Link to Cluster OnDBConnect successful"), lobbyOut.ToString());
            for (int login = 0; login < logins; login++)
            {
                if (client != null) { Support.Stop(client); clientOut = new StringWriter(); }
                client = Support.StartHost("client", resources, db, clientOut, "LobbyPort=" + port);
                // A returning player has a deck: no starter deck and no tutorial.
                foreach (string command in (login == 0 ? Login.Concat(commands) : Login.Take(4)).Concat(new[] { "show MainMenu/Profile" }))
                    client.StandardInput.WriteLine(command);
                Assert.True(Support.WaitFor(clientOut, "Ticket:", 40f), clientOut.ToString() + lobbyOut);
            }
            lock (clientOut) lock (lobbyOut) check(lobbyOut, clientOut);
        }
        finally
        {
            if (client != null) Support.Stop(client);
            Support.Stop(lobby);
        }
    }

    // The last inventory the lobby sent the client, e.g. "3:1, 1:8, 2:9".
    static string Inventory(StringWriter clientOut)
    {
        return clientOut.ToString().Split("InventoryCmd [").Last().Split(']')[0];
    }

    [Fact]
    public void TheTutorialLeftIsKeptForTheNextLogin()
    {
        // Login leaves the tutorial (Cancel); at the next login the lobby still knows it: the Novice trophy (1).
        Run(new string[0], (lobbyOut, clientOut) => Assert.Contains("Get trophy 1", clientOut.ToString()), 2);
    }

    [Fact]
    public void RecruitDrawsACardForTheGold()
    {
        // The roll menu takes the card pick only once it has shown (its show delay).
        Run(new[] { "click GachaButton", "wait 1", "click NormalGachaButton", "wait 1.5", "click GachaRollMenu/CardBack1", "wait 2" },
            (lobbyOut, clientOut) =>
            {
                Assert.Contains("save card into inventory", lobbyOut.ToString());
                Assert.Contains("Gold: \"400\"", clientOut.ToString());
                // 41 starter cards and the one drawn.
                Assert.Equal(42, Inventory(clientOut).Split(", ").Sum(c => int.Parse(c.Split(':')[1])));
            });
    }

    [Fact]
    public void CraftingTurnsMaterialsAndGoldIntoACard()
    {
        // The starter deck holds every card owned; Z (the new player screen's key) gives 10 of each card to spare.
        // The craft menu selects its first recipe, Ent Warden (2x card 1, 2x card 2, 200 gold); K confirms.
        Run(new[] { "key Z", "wait 1", "click CraftButton", "wait 1.5", "key K", "wait 2" },
            (lobbyOut, clientOut) =>
            {
                Assert.Contains("receive cmd CraftCard", lobbyOut.ToString());
                Assert.Contains("Gold: \"300\"", clientOut.ToString());
                Assert.StartsWith("3:12, 1:16, 2:16, 5:18", Inventory(clientOut));
            });
    }

    [Fact]
    public void ConfirmOnAnEmptyFilterCraftsNothing()
    {
        // E steps the filters All, Dark, Earth, Fire; no recipe makes a Fire card, so K has no row to craft.
        Run(new[] { "key Z", "wait 1", "click CraftButton", "wait 1.5", "key E", "wait 0.5", "key E", "wait 0.5", "key E", "wait 0.5", "key K", "wait 2" },
            (lobbyOut, clientOut) => Assert.DoesNotContain("receive cmd CraftCard", lobbyOut.ToString()));
    }

    [Fact]
    public void UpOnTheChampionOfTheDeckKeepsTheChampionInTheCardInfo()
    {
        // Right and back Left select the champion again; Up (W) there moves nothing, so the card info still shows it.
        Run(new[] { "click DeckButton", "wait 1.5", "key D", "wait 0.5", "key A", "wait 0.5", "key W", "wait 0.5",
                    "show DeckMenu/Deck/ChampionName", "show CardInfo/Name" },
            (lobbyOut, clientOut) =>
            {
                string champion = clientOut.ToString().Split("ChampionName: ").Last().Split('\n')[0];
                Assert.Contains("  Name: " + champion, clientOut.ToString());
            });
    }
}
