/*
 * Two tests run in Lobby mode against a local Riak node through uGameDB. One saves a player's
 * deck, inventory and profile and reads them back through a new summary object. The other stores
 * four scores and asks for the top three. Connect registers the node and installs a new
 * RiakDataBaseComponent as GallantServerLogic.TheDataBase, and each test calls Support.Fresh
 * before it. Results are awaited by frame counts or by StepUntil with a timeout.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DatabaseTests
{
    static RiakDataBaseComponent Connect()
    {
        uGameDB.Database.AddNode("riak@127.0.0.1", "127.0.0.1", 8087, 1, 5000, 5000);
        // Both callbacks are empty, so neither success nor an error is reported here, and Connect
        // does not wait for the link.
        uGameDB.Database.Connect(() => { }, e => { });
        RiakDataBaseComponent db = new GameObject("DB").AddComponent<RiakDataBaseComponent>();
        // This is a static field, so it keeps this component until the next Connect replaces it.
        GallantServerLogic.TheDataBase = db;
        return db;
    }

    [Fact]
    public void DeckInventoryAndProfileSavedByTheLobbyAreReadBackEqual()
    {
        Support.Fresh(ApplicationEnum.Lobby);
        Connect();
        PlayerDBSummary saved = new PlayerDBSummary("alice", null);
        CardsCmd deck = new CardsCmd();
        deck.mList.Data.Add(new CardIDCount(5, 2));
        deck.mList.Data.Add(new CardIDCount(7, 1));
        saved.OnUpdateCardsInLobby(deck);
        InventoryCmd inventory = new InventoryCmd();
        inventory.mList.Data.Add(new CardIDCount(5, 4));
        inventory.mList.Data.Add(new CardIDCount(9, 3));
        saved.OnUpdateInventoryCmd(inventory);
        saved._profileData.Money.Data = 1234;
        saved._profileData.Win.Data = 3;
        // The save goes through the static PlayerDBSummary.TheDB. The five frames give the write
        // time to land before the read.
        PlayerDBSummary.TheDB.SaveIntoDBProfile(saved, null);
        Support.Frames(5);

        // A new object for the same name is filled from the database, so the asserts check what
        // was stored rather than the saved object.
        PlayerDBSummary loaded = new PlayerDBSummary("alice", null);
        bool done = false;
        // The callback only sets done. StepUntil gives it up to 5 seconds, and the assert fails if
        // it never runs.
        loaded.ExtractAccountSetting((profile, data) => done = true);
        Assert.True(Support.StepUntil(() => done, 5f));

        CardsCmd deckBack = new CardsCmd();
        loaded._gameData.SynDataToCardsCmd(deckBack);
        // Read-back order is not checked, so the entries are sorted as strings of the form
        // id:count, e.g. card 5 with count 2 gives "5:2".
        Assert.Equal(new[] { "5:2", "7:1" }, deckBack.mList.Data.Select(c => c.ToString()).OrderBy(s => s));
        InventoryCmd inventoryBack = new InventoryCmd();
        loaded._gameData.SynDataToInventoryCmd(inventoryBack);
        Assert.Equal(new[] { "5:4", "9:3" }, inventoryBack.mList.Data.Select(c => c.ToString()).OrderBy(s => s));
        // Card 5 is 2 in the deck and 4 in the inventory, and the expected available count is 2.
        Assert.Equal(2, loaded._gameData.GetAvailableCardCount(5));
        Assert.Equal(1234, loaded._profileData.Money.Data);
        Assert.Equal(3, loaded._profileData.Win.Data);
    }

    [Fact]
    public void HighscoreTableListsTheBestScoresFirst()
    {
        Support.Fresh(ApplicationEnum.Lobby);
        Connect();
        ScoreBucket scores = new ScoreBucket();
        // Rows go in unsorted: the top three, best first, are 300, 120, 40, and 7 drops out.
        int[] values = { 40, 300, 7, 120 };
        for (int i = 0; i < values.Length; i++)
        {
            ScoreEntry e = new ScoreEntry();
            e.Name.Data = "p" + i;
            e.Score.Data = values[i];
            scores.AddRow(e);
        }
        uGameDB.MapReduceRequest top = scores.GetHighscores(3);
        Support.Frames(2);
        Assert.Equal(new[] { 300, 120, 40 }, top.GetResult<ScoreEntry>().Select(e => e.Score.Data));
    }
}
