/*
 * Holds the latest deck, inventory and profile commands received from the lobby and raises a
 * static event after each update. The inventory is indexed by card id so GetAvailableCardCount can
 * subtract what the stored deck already uses from what is owned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using uLobby;
public class LobbyPlayerAgent
{
    private LobbyPlayerAgent()
    {
        // Starts with an empty deck command so _cardCmd is set before the lobby sends one.
        _cardCmd = new CardsCmd();
    }

    public static LobbyPlayerAgent Singleton = new LobbyPlayerAgent();

    public ProfileCmd TheProfileCmd { get; set; }

    public InventoryCmd TheInventoryCmd { get; set; }

    private CardsCmd _cardCmd;

    public Dictionary<int, int> TheCardIDtoCardCountMap = new Dictionary<int, int>();

	public static event Action<CardsCmd> OnClientDeckUpdate;
	public static event Action OnClientInventoryUpdate;
	public static event Action<ProfileCmd> OnClientProfileUpdate;

    public void SetCardCmd(CardsCmd cc)
    {
        Debug.LogError("Get card cmd " + cc.mList.Data.Count);
        _cardCmd = cc;
		if (OnClientDeckUpdate != null)
		{
			OnClientDeckUpdate(cc);
		}
    }

    public CardsCmd GetCardCmd()
    {
        return _cardCmd;

    }

    internal void SaveCardSetting()
    {
        _cardCmd.SendLobbyRPC(LobbyPeer.lobby);

    }

    internal void SetInventoryCmd(InventoryCmd cc)
    {
        Debug.LogError("Set Inventory Cmd " + cc.mList.Data.Count);
        TheInventoryCmd = cc;
        // Rebuilt from scratch for each inventory; Dictionary.Add throws if the list repeats a
        // card id.
        TheCardIDtoCardCountMap.Clear();
        for (int i = cc.mList.Data.Count - 1; i >= 0; i--)
        {
            CardIDCount cardIDCount = cc.mList.Data[i];
            TheCardIDtoCardCountMap.Add(cardIDCount.cardId, cardIDCount.count);
        }     
		if (OnClientInventoryUpdate != null)
		{
			OnClientInventoryUpdate();
		}
    }

    internal void SetProfileCmd(ProfileCmd profileCmd)
    {
        TheProfileCmd = profileCmd;
        PlayerProfileRoot.Singleton.ProfileUpdateCallback(profileCmd);
		if (OnClientProfileUpdate != null)
		{
			OnClientProfileUpdate(profileCmd);
		}
    }

    internal void SendLobbyRPC(NetCmd nc)
    {
        Debug.LogError("Send Lobby Cmd " + nc.GetType());
        nc.SendLobbyRPC(LobbyPeer.lobby);

    }

    /// <summary>
    /// Owned minus the count in the deck: 3 owned with 2 in the deck gives 1. Cards missing from
    /// the inventory give 0 whatever the deck holds.
    /// </summary>
    public int GetAvailableCardCount(int cardID)
    {
        if (TheCardIDtoCardCountMap.ContainsKey(cardID))
        {
            int currentSelectedCardCount = GetCardCountInDBList(cardID, _cardCmd.mList);
            int count = currentSelectedCardCount;
            return TheCardIDtoCardCountMap[cardID] - count;
        }
        return 0;

    }

    /// <summary>
    /// Returns the count of the first entry with this id, or 0 if none matches.
    /// </summary>
    public int GetCardCountInDBList(int cardID, DataCardIDCountList dbList)
    {
        for (int i = 0; i < dbList.Data.Count; i++)
        {
            CardIDCount id = dbList.Data[i];
            if (id.cardId == cardID)
            {
                return id.count;
            }
        }
        return 0;
    }
}
