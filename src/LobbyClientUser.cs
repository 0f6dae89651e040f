/*
 * Singleton facade over uLobby's server registry, friend lists and account manager, with a guarded
 * send path for lobby commands. GetLoggedInAccounts returns this class's own list, not the account
 * manager's.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


using uLobby;

public class LobbyClientUser
{
    private LobbyPlayerAgent TheCardAgent;

    private LobbyClientUser()
    {

    }

    public static LobbyClientUser Singleton = new LobbyClientUser();


    internal IEnumerable<ServerInfo> GetServers()
    {
        return ServerRegistry.GetServers();
    }

    internal IEnumerable<FriendInvitation> GetReceivedFriendInvitations()
    {
        return FriendManager.GetFriendList().GetReceivedFriendInvitations();
    }

    internal IEnumerable<FriendInfo> GetFriends()
    {
        return FriendManager.GetFriendList().GetFriends();
    }

    public Account MyAccount
    {
        get
        {
            return AccountManager.loggedInAccount;
        }
    }

    public List<Account> LoggedInAccounts = new List<Account>();

    public List<Account> GetLoggedInAccounts()
    {
        return LobbyClientUser.Singleton.LoggedInAccounts;
    }


    /// <summary>
    /// Commands are dropped without notice when no lobby peer exists, so callers need no null
    /// check.
    /// </summary>
    internal void SendLobbyRPC(NetCmd nc)
    {
        if (LobbyPeer.lobby != null)
        {
            Debug.LogError("debug: Send Lobby Cmd " + nc.GetType());
            nc.SendLobbyRPC(LobbyPeer.lobby);
        }
    }

}
