/*
 * Routes commands received from the lobby to the code that applies them. Each instance is built
 * for either a LobbyClient or a LobbyServer, and the constructor sets the other reference to null.
 * HandleCmd switches on the command id and casts to the matching NetCmd type. Most handlers push
 * the data into singletons such as LobbyPlayerAgent, MatchmakeProcessing and SceneManagement,
 * while game-session and connect-server commands are forwarded to the owning server or client.
 */
using System.Collections.Generic;

using UnityEngine;


using uLobby;


using uLink;



public class LobbyCmdFromLobby
{
    private LobbyClient TheLobbyClient;

    private LobbyServer TheLobbyServer;

    public LobbyCmdFromLobby(LobbyClient lc)
    {
        TheLobbyClient = lc;
        TheLobbyServer = null;
    }

    public LobbyCmdFromLobby(LobbyServer lobbyServer)
    {
        TheLobbyServer = lobbyServer;
        TheLobbyClient = null;
    }

    public void OnCardsCmd(CardsCmd cc)
    {

        Debug.LogError("debug: LobbyCmdFromServer OnCardsCmd");
        cc.print();
        LobbyPlayerAgent.Singleton.SetCardCmd(cc);
    }

    public void OnTrophyResultCmd(TrophyResultCmd cmd)
    {
        List<ushort> TrophyResultList = new List<ushort>();
        TrophyResultList.Add(cmd.mTrophy1.Data);
        TrophyResultList.Add(cmd.mTrophy2.Data);
        TrophyResultList.Add(cmd.mTrophy3.Data);
        TrophyResultList.Add(cmd.mTrophy4.Data);
        // Four 16-bit masks carry 64 trophy flags: flag i is bit i%16 of word i/16. For i = 37,
        // trunk is 2 and index 5, so trophy 37 is assigned when bit value 32 is set in mTrophy3.
        for (int i = 0; i < 64; i++)
        {
            int trunk = i / 16;
            int index = i % 16;
            int bitValue = 1 << index;
            int result =TrophyResultList[trunk];
            if ((result & bitValue) > 0)
            {
                Debug.LogError("Get trophy "+i);
                SonyNpMain.Singleton.AssignTrophy(i);
            }
        }
    }

    /// <summary>
    /// Besides storing the command, LobbyPlayerAgent rebuilds the card count map used to work out
    /// how many cards remain free for the deck.
    /// </summary>
    public void OnInventoryCmd(InventoryCmd cc)
    {
        Debug.LogError("debug: LobbyCmdFromServer OnCardsCmd");
        cc.print();
        LobbyPlayerAgent.Singleton.SetInventoryCmd(cc);
    }

    public int _matchId = -1;

    public void OnMatchFindCmd(MatchFindCmd cc)
    {
        // The match is confirmed at once with no player prompt; _matchId keeps the id and holds -1
        // until the first match arrives.
        _matchId = cc.mMatchID.Data;
        GameUtil.LogError("Directly accept the new game!");
        ConfirmGameCmd ac = new ConfirmGameCmd();
        ac.mMatchID.Data = _matchId;
        LobbyClientUser.Singleton.SendLobbyRPC(ac);

        MatchmakeProcessing.Singleton.SetGameFound(cc);
        WaitingRoom.Singleton.AssignLabel(cc);
        ClientManager.Singleton.CurrentMatch = cc;
    }

    public void OnAssignSceneCmd(AssignSceneCmd asc)
    {
        // Both branches apply the same scene, so with one owner set the scene is assigned once.
        if (TheLobbyServer != null)
        {
            Debug.LogError("Server Receive Scene Cmd " + (SceneEnum)asc.mSceneID.Data);
            SceneManagement.Singleton.SceneFromLobby = (SceneEnum)asc.mSceneID.Data;
            SceneManagement.Singleton.CurrentScene = SceneManagement.Singleton.SceneFromLobby;
        }
        if (TheLobbyClient != null)
        {
            Debug.LogError("Client Receive Scene Cmd " + (SceneEnum)asc.mSceneID.Data);
            SceneManagement.Singleton.SceneFromLobby = (SceneEnum)asc.mSceneID.Data;
            SceneManagement.Singleton.CurrentScene = SceneManagement.Singleton.SceneFromLobby;
        }
    }


    public void OnGatchaCmd(GatchaCmd cmd)
    {
        GatchaCallBack.Singleton.HandleGatchCmd(cmd);
    }

    public void OnMenuFeedbackCmd(MenuFeedbackCmd cmd)
    {
		CallbackMessageCenter.Singleton.DisplayText((MenuFeedbackEnum)cmd.mFeedbackEnum.Data);
    }

    internal void HandleCmd(NetCmd nc)
    {
        // Ids without a case are ignored. The as casts give null if a command's type does not
        // match its id, and the GameSessionCmd and ConnectServerCmd cases need an instance built
        // for a server or a client respectively.
        NetCmdEnum cmdEnum = (NetCmdEnum)nc.CmdID.Data;
        switch (cmdEnum)
        {
            case NetCmdEnum.CardsCmd:
                {
                    OnCardsCmd(nc as CardsCmd);
                }
                break;
            case NetCmdEnum.TrophyResultCmd:
                {
                    OnTrophyResultCmd(nc as TrophyResultCmd);
                }
                break;

            case NetCmdEnum.MenuCmd_Gatcha:
                {
                    OnGatchaCmd(nc as GatchaCmd);
                }
                break;

            case NetCmdEnum.MatchFindCmd:
                {
                    OnMatchFindCmd(nc as MatchFindCmd);
                }
                break;
            case NetCmdEnum.QuitQueueStatusCmd:
                {
                    OnQuitQueueStatusCmd(nc as QuitQueueStatusCmd);
                }
                break;

            case NetCmdEnum.AssignSceneCmd:
                {
                    OnAssignSceneCmd(nc as AssignSceneCmd);
                }
                break;
            case NetCmdEnum.InventoryCmd:
                {
                    OnInventoryCmd(nc as InventoryCmd);
                }
                break;
            case NetCmdEnum.ProfileCmd:
                {
                    OnProfileCmd(nc as ProfileCmd);
                }
                break;
            case NetCmdEnum.LobbyAccVerifyCmd:
                {
                    OnLobbyAccVerifyCmd(nc as LobbyAccVerifyCmd);
                }
                break;

            case NetCmdEnum.GameSessionCmd:
                {
                    TheLobbyServer.OnGameSessionCmd(nc as GameSessionCmd);
                }
                break;
            case NetCmdEnum.ConnectServerCmd:
                {
                    TheLobbyClient.OnConnectServerCmd(nc as ConnectServerCmd);
                }
                break;
            case NetCmdEnum.MenuFeedBackCmd:
                {
                    OnMenuFeedbackCmd(nc as MenuFeedbackCmd);
                }
                break;
            case NetCmdEnum.GameSessionEndCmd:
                {
                    OnGameSessionEndCmd(nc as GameSessionEndCmd);
                }
                break;


            default:
                break;
        }
    }

    private void OnGameSessionEndCmd(GameSessionEndCmd gameSessionEndCmd)
    {
        Debug.LogError("OnGameSessionEndCmd");
        // The end of a game session closes the application.
        Application.Quit();
    }

    void OnQuitQueueStatusCmd(QuitQueueStatusCmd cmd)
    {
        MatchmakeProcessing.Singleton.OnQuitQueueStatusCmd(cmd);
    }

    void OnLobbyAccVerifyCmd(LobbyAccVerifyCmd cmd)
    {

        Debug.LogError("debug: receive acc verify cmd " + cmd.mPass.Data);
        // LobbyClient.IsAccVerifyPass reads this stored command; VerifyAccountInLobby clears it
        // before each attempt.
        LobbyClient.Singleton.TheAccVerifyCmd = cmd;
    }

    private void OnProfileCmd(ProfileCmd profileCmd)
    {
        Debug.LogError("debug: receive profile cmd " + profileCmd.ClientID.Data);
        LobbyPlayerAgent.Singleton.SetProfileCmd(profileCmd);
    }
}
