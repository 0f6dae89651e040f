/*
 * Holds the match-making state in static lists shared across the lobby: the player queue, sessions
 * found but not yet confirmed, and running sessions. BasicLobby's Update calls Update each frame.
 * Each call forms at most one session, taking players from the front of the queue, and announces
 * it to its members.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using uLobby;

public class LobbyTeamMatch
{
    public Dictionary<LobbyPeer, LobbyPeer> _usedServer = new Dictionary<LobbyPeer, LobbyPeer>();
    public static List<PlayerInformation> PlayerQueue = new List<PlayerInformation>();
    public static List<GameSessionInfo> Games = new List<GameSessionInfo>();
    public static int NumOfGameSessionEnd = 0;
    /// <summary>
    /// Sessions wait here from MatchTeam until ConnectServerClients moves them to Games.
    /// </summary>
    public static List<GameSessionInfo> PendingGames = new List<GameSessionInfo>(); // the game is found not not yet confirmed
    
    internal void QueueNewGame(PlayerInformation pi)
    {
        // The Queuing flag keeps a player from being queued twice; MatchTeam and UnqueueNewGame
        // clear it.
        if (pi.Queuing)
        {
            Debug.LogError("Already in the queue");
            return;
        }
        pi.Queuing = true;
        PlayerQueue.Add(pi);
    }
    internal bool UnqueueNewGame(PlayerInformation pi)
    {
        if (PlayerQueue.Remove(pi))
        {
            pi.Queuing = false;
            return true;
        }
        else
        {
            return false;
        }
        
        
    }
    public void Update()
    {
        this.MatchTeam();
    }

    private void MatchTeam()
    {
        // Example: with TeamSize 2 and five players queued, the first two form a session and the
        // other three wait for the next frame.
        if (PlayerQueue.Count < Configuration.Singleton.TeamSize)
            return;
        Debug.Log("Form A MAtch " + PlayerQueue.Count + " vs " + Configuration.Singleton.TeamSize);
        GameSessionInfo gsi = new GameSessionInfo();
        for (int i = 0; i < Configuration.Singleton.TeamSize; i++)
        {
            gsi.AddGameClient(PlayerQueue[0]);
            PlayerQueue[0].Queuing = false;
            PlayerQueue.RemoveAt(0);
        }
        gsi.OnMatchFound();
        PendingGames.Add(gsi);
    }

    public static void OnAccountLoggedOut(PlayerInformation pi)
    {
        Debug.LogError("LobbyTeamMatch:  OnAccountLoggedOut " + pi.name);
        PlayerInformation pi1 = null;
        for (int i = 0; i < PlayerQueue.Count; i++)
        {
            if (PlayerQueue[i] == pi)
            {
                pi1 = PlayerQueue[i];
                break;
            }
        }
        if (pi1 != null)
        {
            PlayerQueue.Remove(pi1);
        }
    }

    internal static void OnServerReady(string serverId, uLobby.LobbyPeer lp)
    {
        List<GameSessionInfo> pendingGames = LobbyTeamMatch.PendingGames;
        for (int i = 0; i < pendingGames.Count; i++)
        {
            GameSessionInfo v = pendingGames[i];
            // A session is picked when its requested server id, as text, equals the announced id;
            // for example 1 matches "1".
            if (v.TheServerId.ToString() == serverId)
            {
                // The server must be assigned first, because ConnectServerClients reads TheServer.
                v.AssignGameServer(lp);
                v.ConnectServerClients();
            }
        }
    }
}
