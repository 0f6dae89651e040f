/*
 * Holds a player's deck and collection rows, keyed by name, each wrapped by a CardCountDBAgent
 * that turns rows into card counts. After a load, OnReadFromDB parses both row lists. Lobby
 * commands either copy the counts out (the SynData methods) or replace them (the OnUpdate
 * methods). Before a save, UpdateDbCache writes the counts back to rows. A second entry type
 * stores a name and text content in the GameData bucket.
 */
using UnityEngine;
public class PlayGameDataEntry : DBEntry, IKeyValue {
    public DBString Name;
    public DBStringList Cards;
    public DBStringList CardInven;


    /// <summary>
    /// The inventory agent wraps CardInven and the deck agent wraps Cards, using the values those
    /// fields hold when the constructor runs.
    /// </summary>
    public PlayGameDataEntry () {
        TheInventoryAgent = new CardCountDBAgent(CardInven);
        TheDeckAgent = new CardCountDBAgent(Cards);
    }


    public CardCountDBAgent TheInventoryAgent { get; set; }
    public CardCountDBAgent TheDeckAgent { get; set; }

    public override string VGetKey () {
        return Name.Data;
    }


    internal void SynDataToInventoryCmd (InventoryCmd ic){
        TheInventoryAgent.ReadCards(ic.mList);
    }

    internal void SynDataToCardsCmd (CardsCmd cc){
       TheDeckAgent.ReadCards(cc.mList);
    }

    internal void OnUpdateCardsInLobby (CardsCmd cc){

        Debug.LogError ("_pData.CardData.Data.Count = " + Cards.Data.Count);
        Debug.LogError ("cc.CardData.Data.Count = " + cc.mList.Data.Count);
        TheDeckAgent.UpdateCardsFromLobby(cc.mList);
    }

    /// <summary>
    /// Inventory count minus deck count: 3 owned with 1 in the deck gives 2. A card that isn't
    /// owned gives 0 without a deck lookup.
    /// </summary>
    public int GetAvailableCardCount (int cardID){
        int cInvenCount = TheInventoryAgent.GetCardCount(cardID);
        if (cInvenCount == 0) {
            return 0;
        }
        int deckCount = TheDeckAgent.GetCardCount(cardID);
        int usedCount = deckCount;
        return cInvenCount - usedCount;
    }


    /// <summary>
    /// Clears the stored inventory rows first; the agent then replaces the counts and rewrites the
    /// rows from the command.
    /// </summary>
    internal void OnUpdateInventoryCmd (InventoryCmd cc){
        Debug.LogError ("OnUpdateInventoryCmd = " + cc.mList.Data.Count);
        this.CardInven.Data.Clear();
        TheInventoryAgent.UpdateCardsFromLobby(cc.mList);
    }

    internal void AddCardToDeck (int cardid, int num){
        TheDeckAgent.AddCardIDNum((byte)cardid, num);
    }


    /// <summary>
    /// The trophy fires whenever the number of distinct owned ids equals the length of
    /// CardObjectManager.Singleton.Cards, for example 40 ids against 40 cards. Adding copies of a
    /// card already owned, with the list at that size, fires it again.
    /// </summary>
    internal void AddCardToInventory (byte cardid, int num){
        TheInventoryAgent.AddCardIDNum(cardid, num);

        if (TheInventoryAgent.CardIDCountList.Count == CardObjectManager.Singleton.Cards.Length) {
            PlayerDB.TriggerTrophy();
        }
    }
    internal void RemoveCardFromInventory (int cardid){
        TheInventoryAgent.RemoveOne(cardid);
    }



    /// <summary>
    /// Call this after the entry's rows are loaded, so the counts match the stored rows.
    /// </summary>
    internal void OnReadFromDB (){
        TheInventoryAgent.OnReadFromDataBase();
        TheDeckAgent.OnReadFromDataBase();
    }
    /// <summary>
    /// Call this before saving, because the add methods change only the counts.
    /// </summary>
    internal void UpdateDbCache (){
        TheInventoryAgent.UpdateDBCache();
        TheDeckAgent.UpdateDBCache();
    }

    public PlayerDBSummary PlayerDB {
        get;
        set;
    }
}

public class GameDataDBEntry : DBEntry,IKeyValue {
    public DBString Name;
    public DBString Content;

    public GameDataDBEntry(){
    }
    public override string VGetKey () {
        return Name.Data;
    }

}

public class GameDataBucket : RiakBucket<GameDataDBEntry>{
    public GameDataBucket(){
        this.BucketName = "GameData";
    }
}

public class GameDataToDataBase : MonoBehaviour {
    private GameDataBucket _gameDataBucket;

    public GameDataToDataBase(){
        _gameDataBucket = new GameDataBucket();
    }

	void Start () {
	
	}
	/// <summary>
	/// The name becomes the row key through VGetKey.
	/// </summary>
	private void  AddGameData(string name, string content)
	{
        GameDataDBEntry dbe = new GameDataDBEntry ();
        dbe.Name.Data = name;
        dbe.Content.Data = content;
        this._gameDataBucket.AddRow(dbe);
	}
}
