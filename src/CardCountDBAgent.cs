/*
 * Mirrors a list of text rows as a list of card id and count pairs. OnReadFromDataBase parses the
 * rows into pairs, the edit methods change the pairs, and UpdateDBCache rewrites the rows from the
 * pairs. Rows and pairs agree only after that rewrite. A card missing from the list counts as
 * zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardCountDBAgent {
    public DBStringList CardsList;
    public List<CardIDCount> CardIDCountList;

    public CardCountDBAgent (DBStringList strList) {
        CardsList = strList;
        CardIDCountList = new List<CardIDCount>();
    }

    /// <summary>
    /// Rebuilds the pairs from scratch, one per stored row, so call it after the rows are loaded.
    /// </summary>
    public void OnReadFromDataBase(){
        CardIDCountList.Clear();
        List<string> dblist = CardsList.Data;
        for (int i = 0; i < dblist.Count; i++) {
            string s = dblist [i];
            CardIDCount id = new CardIDCount (s);
            CardIDCountList.Add (id);
        }
    }

    /// <summary>
    /// Overwrites every stored row with the text form of each pair, in list order, so the rows can
    /// be saved.
    /// </summary>
    internal void UpdateDBCache (){
        var dblist = CardsList.Data;
        dblist.Clear();
        for (int i = 0; i < CardIDCountList.Count; i++) {
			dblist.Add(CardIDCountList[i].ToString());
		}       
    }
    /// <summary>
    /// Takes one copy from the first matching entry and drops the entry when it reaches zero, then
    /// rewrites the rows. An id that isn't in the list changes nothing.
    /// </summary>
    internal void RemoveOne (int cardid){
        for (int i = 0; i < CardIDCountList.Count; i++) {
            CardIDCount cc = CardIDCountList[i];
            if (cc.cardId == cardid){
                cc.count -=1;
                if( cc.count == 0){
                    CardIDCountList.RemoveAt(i);
                }
                UpdateDBCache();
                break;
            }
        }
    }
    /// <summary>
    /// Adds num to the first matching entry, or appends a new one. The rows are not rewritten here,
    /// so UpdateDBCache must follow before saving.
    /// </summary>
    internal void AddCardIDNum (byte cardid, int num){
        for (int i = 0; i < CardIDCountList.Count; i++) {
            CardIDCount cc = CardIDCountList[i];
            if (cc.cardId == cardid){
                cc.count += (byte)num;
                return;
            }
        }
        this.CardIDCountList.Add(new CardIDCount(cardid,num));
    }

    /// <summary>
    /// Replaces the pairs with the lobby's entries and rewrites the rows, then logs each row at
    /// error level.
    /// </summary>
    internal void UpdateCardsFromLobby (DataCardIDCountList cc){
        CardIDCountList.Clear();
        for (int i = 0; i < cc.Data.Count; i++) {
            CardIDCount cic = cc.Data[i];
            CardIDCountList.Add(cic);
        }
        UpdateDBCache ();

        foreach (var item in CardsList.Data) {
            Debug.LogError("Card " + item);
        }
    }

    /// <summary>
    /// Returns 0 when the card is absent.
    /// </summary>
    internal int GetCardCount (int cardID){
        int count = 0;
        for (int i = 0; i < CardIDCountList.Count; i++) {
            if(CardIDCountList[i].cardId == cardID){
                count = CardIDCountList[i].count;
                break;
            }
        }
        return count;
    }


    /// <summary>
    /// Clears the target first, so an empty collection leaves the target empty.
    /// </summary>
    internal void ReadCards (DataCardIDCountList dlist){
        dlist.Data.Clear();
        if (CardIDCountList.Count == 0) {
            return;
        }
        for (int i = 0; i < CardIDCountList.Count; i++) {
            CardIDCount cic = CardIDCountList[i];
            dlist.Data.Add(cic);
        }
    }

}
