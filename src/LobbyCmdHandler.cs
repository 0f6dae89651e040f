/*
 * Dispatches each decoded client or game-server command to its handler and carries out the lobby's
 * side of the request: profile updates, crafting, gacha draws, currency changes, queueing and
 * match confirmation. Handlers find the sender by its peer, in BasicLobby's PeerPlayerDBMap for
 * profile work or in LobbyPlayerCenter for queueing. Spending commands pass a verify step first,
 * which sends a MenuFeedbackCmd when it fails. Once every member of a pending match confirms, a
 * new game server is requested over HTTP with a fresh server id. The match proceeds only when that
 * server announces the id back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using uLobby;

public class LobbyCmdHandler
{
    public LobbyCmdHandler(BasicLobby bl)
    {
        // Set before any command is handled; BasicLobby's login and logout handlers use this
        // instance's LobbyPlayerCenter.
        Singleton = this;
        this.TheLobby = bl;
    }
	public static LobbyCmdHandler Singleton;
    private BasicLobby TheLobby;
    /// <summary>
    /// Incremented for each game-server request, so the first request sends id 1; the started
    /// server must announce this id back.
    /// </summary>
    private int ServerID = 0;
	
    /// <summary>
    /// Maps a client peer to its player; BasicLobby fills it at login and empties it at logout, and
    /// queue commands look the sender up here.
    /// </summary>
    public Dictionary<LobbyPeer, PlayerInformation> LobbyPlayerCenter = new Dictionary<LobbyPeer, PlayerInformation>();

    // --- Lobby Handling
    internal void HandleCmd(NetCmd nc, LobbyMessageInfo info)
    {
        // The command id picks both the handler and the cast to the concrete command type; ids
        // without a case are dropped.
        NetCmdEnum cmdId = (NetCmdEnum)nc.CmdID.Data;
        Debug.LogError("receive cmd " + cmdId);
        switch (cmdId)
        {
            case NetCmdEnum.Cards:
                OnCardsCmd(nc as CardsCmd, info);
                break;
            case NetCmdEnum.TutorialSaw:
                OnTutorialSawCmd(nc as TutorialSawCmd, info);
                break;
            case NetCmdEnum.QueueNewGame:
                OnQueueNewGameCmd(nc as QueueNewGameCmd, info);
                break;
            case NetCmdEnum.UnqueueNewGame:
                OnUnqueueNewGameCmd(nc as UnqueueNewGameCmd, info);
                break;
            case NetCmdEnum.RequestGacha:
                OnRequestGachaCmd(nc as RequestGachaCmd, info);
                break;
            case NetCmdEnum.CurrencyUpdate:
                OnCurrencyUpdateCmd(nc as CurrencyUpdateCmd, info);
                break;
            case NetCmdEnum.ConfirmGame:
                OnConfirmGameCmd(nc as ConfirmGameCmd, info);
                break;
            case NetCmdEnum.CraftCard:
                OnCraftCardCmd(nc as CraftCardCmd, info);
                break;
            case NetCmdEnum.Authentication:
                OnAuthenticationCmd(nc as AuthenticationCmd, info);
                break;
            case NetCmdEnum.Inventory:
                OnInventoryCmd(nc as InventoryCmd, info);
                break;
            case NetCmdEnum.GameSessionEnd:
                OnGameSessionEndCmd(nc as GameSessionEndCmd, info);
                break;
            case NetCmdEnum.ServerID:
                // Game servers announce their id through the same channel as clients.
                BasicLobby.Singleton.OnServerIDCmd(nc as ServerIDCmd,info);
                break;
            case NetCmdEnum.CardDefaultChoice:
                OnCardDefaultChoiceCmd(nc as CardDefaultChoiceCmd, info);
                break;
            default:
                break;
        }
    }
    internal void OnGameSessionEndCmd(GameSessionEndCmd gameSessionEndCmd, LobbyMessageInfo info)
    {
        Debug.LogError("OnGameSessionEndCmd");

        // The session to end is the first running game whose server peer sent this command.
        List<GameSessionInfo> games = LobbyTeamMatch.Games;
        GameSessionInfo tobeDeleted = null;
        for (int i = 0; i < games.Count; i++)
        {
            GameSessionInfo gamesession = games[i];
            if (gamesession.TheServer.peer == info.sender)
            {
                tobeDeleted = gamesession;
                break;
            }
        }
        Debug.LogError("OnGameSessionEndCmd");
        if (tobeDeleted != null)
        {
            // Runs only for a known session; the acknowledgement below is sent back to the sender
            // either way.
            tobeDeleted.EndSession();
            LobbyTeamMatch.NumOfGameSessionEnd++;
        }
        gameSessionEndCmd.SendLobbyRPC(info.sender);
    }
    private void OnInventoryCmd(InventoryCmd cc, LobbyMessageInfo info)
    {
        LobbyPeer lp = info.sender;
        // Commands from a peer with no profile summary are ignored without a log.
        if (TheLobby.PeerPlayerDBMap.ContainsKey(lp))
        {
            Debug.LogError("update: " + "OnInventoryCmd");
            PlayerDBSummary pds = TheLobby.PeerPlayerDBMap[lp];
            pds.OnUpdateInventoryCmd(cc);
        }
    }
    private void OnTutorialSawCmd(TutorialSawCmd tutorialSawCmd, LobbyMessageInfo info)
    {
        LobbyPeer lp = info.sender;
        if (TheLobby.PeerPlayerDBMap.ContainsKey(lp))
        {
            PlayerDBSummary pds = TheLobby.PeerPlayerDBMap[lp];
            pds.OnTutorialWatch();
        }
    }
    private void OnCardDefaultChoiceCmd(CardDefaultChoiceCmd cc, LobbyMessageInfo info)
    {
        LobbyPeer lp = info.sender;
        if (TheLobby.PeerPlayerDBMap.ContainsKey(lp))
        {
            Debug.LogError("update: " + "OnCardDefaultChoiceCmd");
            PlayerDBSummary pds = TheLobby.PeerPlayerDBMap[lp];
            pds.OnUpdateDefaultCardCmd(cc);
        }
    }

    private void OnAuthenticationCmd(AuthenticationCmd cmd, LobbyMessageInfo info)
    {
        Debug.LogError("OnAuthenticationCmd");
        // Token retrieval is handed to WWWAuth along with the sender's peer.
        WWWAuth.Singleton.GetAccessToken(cmd, info.sender);
    }
    private void OnCraftCardCmd(CraftCardCmd cmd, LobbyMessageInfo info)
    {
        // Cost is checked before materials, and && stops at the first failure, so the client gets
        // at most one failure feedback. On success the money is deducted, the card is crafted and
        // a Craft feedback is sent.
        if (this.VerifyCraftCost(cmd, info) && this.VerifyCraftMaterials(cmd, info))
        {
            PlayerDBSummary pds = TheLobby.PeerPlayerDBMap[info.sender];
            pds.DeductMoney(CardObjectManager.Singleton.GetRequiredCraftCost(cmd.mCardId.Data));

            pds.CraftCard(cmd);

            MenuFeedbackCmd feedbackCmd = new MenuFeedbackCmd();
            feedbackCmd.mFeedbackEnum.Data = (byte)MoneyChangeType.Craft;
            feedbackCmd.SendLobbyRPC(info.sender);
        }
    }

    private void OnRequestGachaCmd(RequestGachaCmd cc, LobbyMessageInfo info)
    {
        // VerifyGachaCost also takes the cost from the player's money when it passes, so the
        // charge happens before the draw.
        if (VerifyGachaCost(cc, info))
        {
            GatchaCmd gc = new GatchaCmd();
            // Fills the command's card list for the requested gacha type. Only the first card in
            // the list is saved to the inventory, and the whole command is sent back to the
            // client.
            CardObjectManager.Singleton.RandomGachaOption(gc, (GachaType)cc.mGachaType.Data);

            LobbyPeer lp = info.sender;
            if (TheLobby.PeerPlayerDBMap.ContainsKey(lp))
            {
                Debug.LogError("save card into inventory");
                PlayerDBSummary pds = TheLobby.PeerPlayerDBMap[lp];
                pds.AddCardToInventoryInLobby(gc.mList.Data[0]);
            }
            else
            {
                Debug.LogError("cannot find the lobby user");
            }
            gc.SendLobbyRPC(lp);
        }
    }

    /// <summary>
    /// Returns false and sends NotEnough when money is below the type's cost; otherwise deducts
    /// that cost and returns true. For example, with a cost of 100 and money of 80, nothing is
    /// charged and false is returned. A gacha type other than Normal or Premium passes without a
    /// charge, and an unknown peer fails without feedback.
    /// </summary>
    private bool VerifyGachaCost(RequestGachaCmd cmd, LobbyMessageInfo info)
    {
        LobbyPeer lp = info.sender;
        if (TheLobby.PeerPlayerDBMap.ContainsKey(lp))
        {
            switch ((GachaType)cmd.mGachaType.Data)
            {
                case GachaType.Normal:
                    if (TheLobby.PeerPlayerDBMap[lp]._profileData.Money.Data < CardObjectManager.Singleton.NormalGachaCost)
                    {
                        MenuFeedbackCmd feedbackCmd = new MenuFeedbackCmd();
                        feedbackCmd.mFeedbackEnum.Data = (byte)MoneyChangeType.NotEnough;
                        feedbackCmd.SendLobbyRPC(lp);
                        return false;
                    }
                    TheLobby.PeerPlayerDBMap[lp].DeductMoney(CardObjectManager.Singleton.NormalGachaCost);
                    break;
                case GachaType.Premium:
                    if (TheLobby.PeerPlayerDBMap[lp]._profileData.Money.Data < CardObjectManager.Singleton.PremiumGachaCost)
                    {
                        MenuFeedbackCmd feedbackCmd = new MenuFeedbackCmd();
                        feedbackCmd.mFeedbackEnum.Data = (byte)MoneyChangeType.NotEnough;
                        feedbackCmd.SendLobbyRPC(lp);
                        return false;
                    }
                    TheLobby.PeerPlayerDBMap[lp].DeductMoney((ushort)CardObjectManager.Singleton.PremiumGachaCost);
                    break;
                default:
                    break;
            }
        }
        else
        {
            Debug.LogError("cannot find the lobby user");
            return false;
        }
        return true;
    }

    private bool VerifyCraftCost(CraftCardCmd cmd, LobbyMessageInfo info)
    {
        LobbyPeer lp = info.sender;
        if (TheLobby.PeerPlayerDBMap.ContainsKey(lp))
        {
            // Only checks money; OnCraftCardCmd deducts it after the material check also passes.
            if (TheLobby.PeerPlayerDBMap[lp]._profileData.Money.Data < CardObjectManager.Singleton.GetRequiredCraftCost(cmd.mCardId.Data))
            {
                MenuFeedbackCmd feedbackCmd = new MenuFeedbackCmd();
                feedbackCmd.mFeedbackEnum.Data = (byte)MoneyChangeType.NotEnough;
                feedbackCmd.SendLobbyRPC(lp);
                return false;
            }
        }
        else
        {
            Debug.LogError("cannot find the lobby user");
            return false;
        }
        return true;
    }
    private void OnCurrencyUpdateCmd(CurrencyUpdateCmd cc, LobbyMessageInfo info)
    {
		PlayerDBSummary pds;
		if (!TheLobby.PeerPlayerDBMap.TryGetValue(info.sender, out pds))
		{
			Debug.LogError("cannot find the lobby user");
			return;
		}
		// The two currency checks are independent, so any other type changes nothing; the amount
		// is narrowed to ushort for tickets.
		if (cc.mCurrencyType.Data == (byte)CurrencyType.Money)
		{
			pds.AddMoney (cc.mAmount.Data);
		}
		if (cc.mCurrencyType.Data == (byte)CurrencyType.Scoin) 
		{
			pds.AddTicket ((ushort)cc.mAmount.Data);
		}
    }

    /// <summary>
    /// Each recipe element needs at least its Number of available copies of the material card. For
    /// example, needing 3 with 2 available fails and sends NotEnoughMaterial. A recipe with no
    /// elements passes.
    /// </summary>
    private bool VerifyCraftMaterials(CraftCardCmd cmd, LobbyMessageInfo info)
    {
        LobbyPeer lp = info.sender;
        if (TheLobby.PeerPlayerDBMap.ContainsKey(lp))
        {
            PlayerDBSummary pds = TheLobby.PeerPlayerDBMap[lp];
            CardCarftElement[] materials = CardObjectManager.Singleton.GetRequiredCraftingMaterials(cmd.mCardId.Data);
            for (int i = 0; i < materials.Length; i++)
            {
                int materialId = materials[i].TheRecipeCardBase.CardId;
                if (pds._gameData.GetAvailableCardCount(materialId) < materials[i].Number)
                {
                    MenuFeedbackCmd feedbackCmd = new MenuFeedbackCmd();
                    feedbackCmd.mFeedbackEnum.Data = (byte)MoneyChangeType.NotEnoughMaterial;
                    feedbackCmd.SendLobbyRPC(lp);
                    return false;
                }
            }
        }
        else
        {
            Debug.LogError("cannot find the lobby user");
            return false;
        }
        return true;
    }
    public void OnCardsCmd(CardsCmd cc, LobbyMessageInfo info)
    {
        Debug.LogError("LobbyCmdHandler ");
        cc.print();
        LobbyPeer lp = info.sender;
        if (TheLobby.PeerPlayerDBMap.ContainsKey(lp))
        {
            PlayerDBSummary pds = TheLobby.PeerPlayerDBMap[lp];
            pds.OnUpdateCardsInLobby(cc);
        }
        else
        {
            Debug.LogError("check me. go process here");
        }
    }

    public void OnQueueNewGameCmd(QueueNewGameCmd qc, LobbyMessageInfo info)
    {
        PlayerInformation pi = null;
        // Only players registered at login can queue; LobbyTeamMatch ignores a player who is
        // already queuing.
        if (this.LobbyPlayerCenter.TryGetValue(info.sender, out pi))
        {
            this.TheLobby.TheTeamMatcher.QueueNewGame(pi);
            Debug.LogError("***Queing for new game " + pi.name);
        }
        else
        {
            Debug.LogError("Cannot find the player");
        }
    }
    public void OnUnqueueNewGameCmd(UnqueueNewGameCmd uqc, LobbyMessageInfo info)
    {
        PlayerInformation pi = null;
        if (this.LobbyPlayerCenter.TryGetValue(info.sender, out pi))
        {
            // False when the player is no longer in the queue, for example after being placed in a
            // match; the client is told the result either way.
            bool canQuit = this.TheLobby.TheTeamMatcher.UnqueueNewGame(pi);
            QuitQueueStatusCmd qsc = new QuitQueueStatusCmd();
            qsc.mQuited.Data = canQuit;
            qsc.SendLobbyRPC(info.sender);
        }
        else
        {
            Debug.LogError("Cannot find the player");
        }
    }
    public void OnConfirmGameCmd(ConfirmGameCmd qc, LobbyMessageInfo info)
    {
        LobbyPeer lobbyPeer = info.sender;
        Debug.Log("ConfirmGame");
        // Marks the sender confirmed in every pending session that contains its peer, and requests
        // a server for each session whose members have now all confirmed.
        List<GameSessionInfo> games = LobbyTeamMatch.PendingGames;
        for (int i = 0; i < games.Count; i++)
        {
            GameSessionInfo game = games[i];
            for (int j = 0; j < game.TheClients.Count; j++)
            {
                UserAccount ua = game.TheClients[j];
                if (ua.TheClient.TheLobbyPeer == lobbyPeer)
                {
                    ua.ConfirmGame = UserResponseGameEnum.Confirm;
                    game.OnUserDecision();
                    Debug.Log("v.AllConfirmed= " + game.AllConfirmed);
                    if (game.AllConfirmed)
                    {
                        RequestNodeServerFromLobby(game);
                        Debug.LogError("Reuqesting Node now");
                    }
                }
            }
        }
    }

    public void RequestNodeServerFromLobby(GameSessionInfo gsi = null)
    {
        // Incremented even without a session; with null, no session takes the id, so no pending
        // match will pair with the server that starts.
        ServerID++;
        if (gsi == null)
            Debug.LogError("UI hack game server");
        else
            gsi.TheServerId = ServerID;
            
        Debug.LogError("Request RequestNodeServer from Lobby");
        Debug.LogError("RequestNodeLobbyForServer ");

        // Form fields sent to the node service: the start-server command and the new server id.
        Dictionary<string, string> post_array = new Dictionary<string, string>();
        post_array.Add("RnGCmd", "RngStartServer");
        post_array.Add("serverID", ServerID.ToString());

        string url = "https://localhost:8000/";
        var post = new WWWForm();

        foreach (KeyValuePair<string, string> post_arg in post_array)
        {
            post.AddField(post_arg.Key, post_arg.Value);
            Debug.Log(post_arg.Key + ", " + post_arg.Value);
        }
        var headers = new Hashtable();
        WWW www = new WWW(url, post.data, headers);
        Debug.LogError("Form data " + post.data);

        // Track the progress of the task
        BasicLobby.Singleton.StartCoroutine(WaitForPostRequest(www, gsi));
    }

    /// <summary>
    /// Waits until the request completes and only logs the outcome. Success or failure changes no
    /// session; the session waits for ServerIDCmd instead.
    /// </summary>
    IEnumerator WaitForPostRequest(WWW www, GameSessionInfo gsi)
    {
        // Wait for download to complete
        yield return www;
        // check for errors
        if (www.error == null)
        {
			Debug.LogError (" www.text " + www.text);
        }
        else
        {
            Debug.LogError(" RequestNodeServerFromLobby failed. Please check NodeServer ");
            Debug.LogError("WWW Error: " + www.error + " ");
            Debug.LogError("WWW text: " + www.text + " ");
            foreach (KeyValuePair<string, string> v in www.responseHeaders)
                Debug.LogError("RH: " + v.Key + " " + v.Value);
        }
    }
}
