/*
 * Describes one match between queued players, from the moment it is formed until the game server
 * reports its end. Each member is a UserAccount that carries the player, a random token and the
 * player's confirm status. LobbyTeamMatch creates the session, OnMatchFound announces it, and it
 * stays in LobbyTeamMatch.PendingGames until a game server announces the session's server id.
 * AssignGameServer then sends the scene, and ConnectServerClients gives the server the member
 * names and tokens and tells each client where to connect. The session then sits in
 * LobbyTeamMatch.Games until EndSession.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using uLobby;

public class UserAccount
{
    public PlayerInformation TheClient;
    public int TheToken;
    /// <summary>
    /// Stays at the enum's default value until the client's ConfirmGame command sets it to Confirm.
    /// </summary>
    public UserResponseGameEnum ConfirmGame;

    public UserAccount(PlayerInformation pi, int t)
    {
        this.TheClient = pi;
        TheToken = t;
    }


    public UserAccount()
    {
    }
}

public class GameSessionInfo
{
    /// <summary>
    /// Shared counter: the first session gets MatchId 1, the next gets 2, and so on.
    /// </summary>
    static int StaticMatchID = 1;
    static readonly RNGCryptoServiceProvider TokenRng = new RNGCryptoServiceProvider();
    public int MatchId;
    /// <summary>
    /// Set by LobbyCmdHandler when it requests a game server; OnServerReady compares it, as a
    /// string, with the id the new server announces.
    /// </summary>
    public int TheServerId { get; set; }
    public ServerInfo TheServer;
    public List<UserAccount> TheClients;
    public bool AllConfirmed;

    public GameSessionInfo()
    {
        MatchId = StaticMatchID;
        StaticMatchID++;
        TheClients = new List<UserAccount>();
    }

    public void AddGameClient(PlayerInformation pi)
    {
        byte[] bytes = new byte[4];
        TokenRng.GetBytes(bytes);
        // Reads four random bytes as an unsigned int and reduces it to the range 0..999999; for
        // example 1234567890 becomes 567890. The same token goes to the game server with the
        // player's name and to that player's client in ConnectServerCmd.
        int token = (int)(BitConverter.ToUInt32(bytes, 0) % 1000000);
        TheClients.Add(new UserAccount(pi,token));
    }

    public void ConnectServerClients()
    {
        Debug.LogError("Connect Server Clients");
        List<PlayerInformation> clients = new List<PlayerInformation>();
        List<int> tokens = new List<int>();
        for (int i = 0; i < TheClients.Count; i++)
        {
            clients.Add(TheClients[i].TheClient);
            tokens.Add(TheClients[i].TheToken);
        }
        if (TheServer == null)
        {
            Debug.LogError("TheServer == null");
        }
        // The game server receives all member names and tokens in one command, in member order.
        GameSessionCmd gsc = new GameSessionCmd();
        for (int i = 0; i < TheClients.Count; i++)
        {
            gsc.mClientIDs.Data.Add(TheClients[i].TheClient.name);
            gsc.mTokens.Data.Add(TheClients[i].TheToken);
        }
        gsc.SendLobbyRPC(TheServer.peer);
        // One ConnectServerCmd object is reused: only its token changes before each client's send.
        ConnectServerCmd csc = new ConnectServerCmd();
        csc.mServerIP.Data = TheServer.host;
        csc.mPort.Data = TheServer.port;
        for(int i =0; i < TheClients.Count;i++)
        {
            LobbyPeer lp = TheClients[i].TheClient.TheLobbyPeer;
            csc.mToken.Data = TheClients[i].TheToken;
            csc.SendLobbyRPC(lp);
            Debug.LogError("*Server address = " + TheServer.host);
            Debug.LogError("*Server port = " + TheServer.port);
            Debug.LogError("to connect server  = " + TheClients[i].TheClient.name);
        }
        // Moves the session out of the pending list once its clients have been told where to
        // connect.
        LobbyTeamMatch.Games.Add(this);
        LobbyTeamMatch.PendingGames.Remove(this);
    }

    public string ToDisplay()
    {
        string shown = string.Empty;
        for (int i = 0; i < TheClients.Count; i++)
        {
            shown += "Client \"" + this.TheClients[i].TheClient.name + "\"";
        }
        if (this.TheServer != null)
        {
            shown += " Server " + this.TheServer.peer.endpoint.Address.ToString() +":" + this.TheServer.peer.endpoint.Port;
        }
        return shown;
    }
  
    /// <summary>
    /// Matches by reference and returns null if the player is not a member.
    /// </summary>
    UserAccount GetAccount(PlayerInformation pi)
    {
        for (int i = 0; i < TheClients.Count; i++)
        {
            if (TheClients[i].TheClient == pi)
            {
                return TheClients[i];
            }
        }
        return null;
    }
    
    internal bool ContainAccount(PlayerInformation pi)
    {
        return GetAccount(pi) != null;
    }

    internal void RemoveAccount(PlayerInformation pi)
    {
        UserAccount user = GetAccount(pi);
        // When the player is not a member, user is null, List.Remove finds nothing and the list
        // stays unchanged.
        TheClients.Remove(user);
    }

    /// <summary>
    /// Every member gets the same MatchFindCmd, holding the match id and all member names.
    /// </summary>
    internal void OnMatchFound()
    {
        MatchFindCmd mfc = new MatchFindCmd();
        mfc.mMatchID.Data = MatchId;
        for(int i =0; i < TheClients.Count; i++)
        {
            mfc.mMembers.Data.Add(TheClients[i].TheClient.name);
        }
        for (int i = 0; i < TheClients.Count; i++)
        {
            LobbyPeer lp = TheClients[i].TheClient.TheLobbyPeer;
            mfc.SendLobbyRPC(lp);
        }
    }


    internal void OnUserDecision()
    {
        // True only when every member has answered Confirm; an empty member list counts as
        // confirmed.
        bool allConfirmed = true;
        for (int i = 0; i < this.TheClients.Count; i++)
        {
            if (TheClients[i].ConfirmGame != UserResponseGameEnum.Confirm)
            {
                allConfirmed = false;
            }
        }
        AllConfirmed = allConfirmed;
    }

    private void DetermineScene()
    {
        AssignSceneCmd asc = new AssignSceneCmd();
        // The clients and the game server all receive the lobby's current scene, cast to a byte.
        asc.mSceneID.Data = (byte)SceneManagement.Singleton.CurrentScene;
        for (int i = 0; i < this.TheClients.Count; i++)
        {
            LobbyPeer lp = TheClients[i].TheClient.TheLobbyPeer;
            asc.SendLobbyRPC(lp);
        }
        asc.SendLobbyRPC(this.TheServer.peer);

        Debug.LogError("Info Client Server which scene to load " + SceneManagement.Singleton.CurrentScene);
    }

    internal void EndSession()
    {
        LobbyTeamMatch.Games.Remove(this);
        // The game server has saved the match's result: the players' clients get the saved profile.
        for (int i = 0; i < TheClients.Count; i++)
        {
            // The indexer throws if a member's peer no longer has a profile summary; each summary
            // then reloads the saved profile.
            PlayerDBSummary pds = BasicLobby.Singleton.PeerPlayerDBMap[TheClients[i].TheClient.TheLobbyPeer];
            pds.ExtractAccountSetting(pds.GetProfileCallBack);
        }
    }

    internal void AssignGameServer(LobbyPeer lp)
    {
        // The peer must already be in PeerServerMap through OnServerAdded. The scene is sent here,
        // before ConnectServerClients runs.
        this.TheServer = BasicLobby.Singleton.PeerServerMap[lp];
        DetermineScene();
    }
}
