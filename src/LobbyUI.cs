/*
 * Draws a lobby-side debug panel with Unity's immediate-mode GUI, rebuilt on every OnGUI call. A
 * top area shows connection state and how many database nodes are online. Five fixed-position
 * columns below show logged-in accounts with test controls, connected peers, running games, the
 * match queue and games still waiting for players to confirm. All data is read fresh from static
 * state in Lobby, AccountManager.Master, ServerRegistry and LobbyTeamMatch, so nothing is cached
 * here.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using uLink;


using uLobby;

using uGameDB;

public class LobbyUI : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Only shown in the status label; nothing here listens on it.
    /// </summary>
    public int listenPort = 45000;


    public void Start()
    {
    }

    public void OnGUI()
    {
        GUILayout.BeginArea(new Rect(10, 10, 200, 200));
        if (Lobby.isConnected)
        {
            GUILayout.Label("Lobby initialized on port " + listenPort + ".");
            GUILayout.Label("Online Node count = " + Database.onlineNodeCount);
            // Zero online nodes is flagged in red as the database being unavailable.
            if (Database.onlineNodeCount == 0)
            {
                GUIStyle style = new GUIStyle();
                style.normal.textColor = Color.red;
                GUILayout.Label("DataBase NOT Available", style);
            }
        }
        GUILayout.EndArea();

        GUILayout.BeginArea(new Rect(10, 100, 200, 500));
        GUILayout.BeginVertical();
        DrawUserList();
        GUILayout.EndVertical();
        GUILayout.EndArea();


        GUILayout.BeginArea(new Rect(220, 100, 200, 500));
        GUILayout.BeginVertical();
        DrawPeersList();
        GUILayout.EndVertical();
        GUILayout.EndArea();


        GUILayout.BeginArea(new Rect(450, 100, 200, 500));
        GUILayout.BeginVertical();
        DrawTeamList();
        GUILayout.EndVertical();
        GUILayout.EndArea();


        GUILayout.BeginArea(new Rect(660, 100, 200, 500));
        GUILayout.BeginVertical();
        DrawQueueList();
        GUILayout.EndVertical();
        GUILayout.EndArea();


        GUILayout.BeginArea(new Rect(870, 100, 200, 500));

        GUILayout.BeginVertical();
        DrawPendingList();
        GUILayout.EndVertical();

        GUILayout.EndArea();


    }

    private void DrawPendingList()
    {
        GUILayout.BeginVertical("Box");

        GUILayout.Label("Pending for User to Confirm");
        List<GameSessionInfo> allGames = LobbyTeamMatch.PendingGames;
        for (int i = 0; i < allGames.Count; i++)
        {
            GameSessionInfo info = allGames[i];
            // Each row is the match id followed by each client's name and ConfirmGame value.
            string displayString = info.MatchId.ToString() + " ";
            for (int j = 0; j < info.TheClients.Count; j++)
            {
                displayString += (info.TheClients[j].TheClient.name + " " + info.TheClients[j].ConfirmGame + " ");
            }
            GUILayout.Label(displayString);
        }
        GUILayout.EndVertical();
    }

    private void DrawQueueList()
    {
        GUILayout.BeginVertical("Box");

        GUILayout.Label("Queue for a new Game");
        List<PlayerInformation> queueInfo = LobbyTeamMatch.PlayerQueue;
        for (int i = 0; i < queueInfo.Count; i++)
        {
            String displayString = queueInfo[i].name;
            GUILayout.Label(displayString);
        }
        GUILayout.EndVertical();
    }

    private void DrawTeamList()
    {
        GUILayout.BeginVertical("Box");
        GUILayout.Label("End Game Num " + LobbyTeamMatch.NumOfGameSessionEnd);
        GUILayout.Label("Connected Teams INFO");

        List<GameSessionInfo> allTeamInfo = LobbyTeamMatch.Games;
        for (int i = 0; i < allTeamInfo.Count; i++)
        {
            // Each game formats its own row through ToDisplay.
            String displayString = allTeamInfo[i].ToDisplay();
            GUILayout.Label(displayString);
        }
        GUILayout.EndVertical();
    }

    private void DrawUserList()
    {
        if (GUILayout.Button("ChangeTeamSize " + Configuration.Singleton.TeamSize))
        {
            // Cycles team size through 1 to 6: incrementing past 6 subtracts 6, so a size of 6
            // becomes 7 and then 1.
            Configuration.Singleton.TeamSize++;
            if (Configuration.Singleton.TeamSize > 6)
            {
                Configuration.Singleton.TeamSize = Configuration.Singleton.TeamSize - 6;
            }
        }

        if (GUILayout.Button("Start Game Instance"))
        {
            Debug.LogError("Hack Game Instance start");
            // Asks LobbyCmdHandler for a node server, passing a null argument.
            LobbyCmdHandler.Singleton.RequestNodeServerFromLobby(null);
            Debug.LogError("Hack Game Instance end");
        }
        if (GUILayout.Button("Scene " + SceneManagement.Singleton.CurrentScene))
        {
            // Steps to the next scene value and wraps to Oriental_1 once it reaches SceneEnum.ALL.
            SceneManagement.Singleton.CurrentScene = SceneManagement.Singleton.CurrentScene + 1;
            if (SceneManagement.Singleton.CurrentScene >= SceneEnum.ALL)
            {
                SceneManagement.Singleton.CurrentScene = SceneEnum.Oriental_1;
            }
        }
        GUILayout.BeginVertical("Box");
        GUILayout.Label("Connected CLIENTS INFO");
        IEnumerable<Account> accounts = AccountManager.Master.GetLoggedInAccounts();
        foreach (Account acc in accounts)
        {
            GUILayout.Label(acc.name);
        }
        GUILayout.EndVertical();
    }


    private void DrawPeersList()
    {
        List<LobbyPeer> peers = Lobby.GetPeers();

        GUILayout.BeginVertical("Box");
        GUILayout.Label("Connected Peers " + peers.Count);
        // With 30 or more peers only the count is shown, which keeps the column short.
        if (peers.Count < 30)
        {
            for (int i = 0; i < peers.Count; i++)
            {
                LobbyPeer peer = peers[i];
                if (peer.type == LobbyPeerType.TypeServer)
                {
                    // Server peers are matched against the registry to show the registered host
                    // and port next to the peer's own endpoint port; the whole registry is scanned
                    // for each server peer.
                    IEnumerable<ServerInfo> servers = ServerRegistry.GetServers();
                    foreach (ServerInfo si in servers)
                    {
                        if (si.peer == peer)
                        {
                            GUILayout.Label("IP " + si.host + " port " + si.port + " / " + peer.endpoint.Port + " type " + peer.type);
                        }
                    }
                }
                else
                {
                    GUILayout.Label(peer.endpoint.ToString() + " type " + peer.type);
                }
            }
        }
        GUILayout.EndVertical();
    }

}
