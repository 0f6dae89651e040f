// Stand-in for uLobby's AccountManager: a client registers and logs in with a name and password, which the lobby checks
// against the accounts it keeps in the database (uGameDB stand-in, so they outlive a restart). The events fire in the
// lobby (for every peer) and in the client (for itself).
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using uGameDB;
using uLink;

namespace uLobby
{
    public static class AccountManager
    {
        internal class AccountRecord
        {
            public string name;
            public string passwordHash;
        }

        static readonly Bucket s_Accounts = new Bucket("uLobby_accounts");
        static readonly Dictionary<string, LobbyPeer> s_LoggedIn = new Dictionary<string, LobbyPeer>();

        public static event Action<Account> OnAccountLoggedIn;
        public static event Action<Account> OnAccountLoggedOut;
        public static event Action<Account> OnAccountRegistered;
        public static event Action<string, AccountError> OnLogInFailed;
        public static event Action<string, AccountError> OnRegisterFailed;

        public static Account loggedInAccount { get; private set; }

        public static void LogIn(string name, string password)
        {
            if (!Lobby.SendToLobby(LobbyKind.LogIn, name, password) && OnLogInFailed != null) OnLogInFailed(name, AccountError.Other);
        }

        public static void RegisterAccount(string name, string password)
        {
            if (!Lobby.SendToLobby(LobbyKind.Register, name, password) && OnRegisterFailed != null) OnRegisterFailed(name, AccountError.Other);
        }

        // The lobby's view of the accounts.
        public static class Master
        {
            public static LobbyPeer GetLoggedInPeer(Account account)
            {
                LobbyPeer peer;
                s_LoggedIn.TryGetValue(account.name, out peer);
                return peer;
            }

            public static IEnumerable<Account> GetLoggedInAccounts()
            {
                List<Account> accounts = new List<Account>();
                foreach (LobbyPeer peer in s_LoggedIn.Values) accounts.Add(peer.account);
                return accounts;
            }
        }

        static string Hash(string name, string password)
        {
            return Convert.ToHexString(SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(name + ":" + password)));
        }

        static AccountError? Register(string name, string password)
        {
            if (!Database.isConnected || string.IsNullOrEmpty(name)) return AccountError.Other;
            if (s_Accounts.Get(name).isSuccessful) return AccountError.NameAlreadyRegistered;
            AccountRecord record = new AccountRecord { name = name, passwordHash = Hash(name, password) };
            return s_Accounts.Set(name, record).isSuccessful ? (AccountError?)null : AccountError.Other;
        }

        static AccountError? Check(LobbyPeer peer, string name, string password)
        {
            if (!Database.isConnected) return AccountError.Other;
            GetRequest get = s_Accounts.Get(name);
            if (!get.isSuccessful) return AccountError.NotRegistered;
            if (get.GetValue<AccountRecord>().passwordHash != Hash(name, password)) return AccountError.AccountDisabled;
            if (s_LoggedIn.ContainsKey(name)) return AccountError.AccountInUse;
            return peer.account != null ? AccountError.Other : (AccountError?)null;
        }

        // The lobby answers Register and LogIn; a client takes the answers.
        internal static bool Handle(LobbyPeer from, LobbyKind kind, BitStream msg)
        {
            string name;
            AccountError? error;
            switch (kind)
            {
                case LobbyKind.Register:
                    name = msg.Read<string>();
                    error = Register(name, msg.Read<string>());
                    if (error == null)
                    {
                        Lobby.Send(from, LobbyKind.Registered, name);
                        if (OnAccountRegistered != null) OnAccountRegistered(new Account(name));
                    }
                    else
                    {
                        Lobby.Send(from, LobbyKind.RegisterFailed, name, (int)error.Value);
                        if (OnRegisterFailed != null) OnRegisterFailed(name, error.Value);
                    }
                    return true;
                case LobbyKind.LogIn:
                    name = msg.Read<string>();
                    error = Check(from, name, msg.Read<string>());
                    if (error == null)
                    {
                        from.account = new Account(name);
                        s_LoggedIn[name] = from;
                        Lobby.Send(from, LobbyKind.LoggedIn, name);
                        if (OnAccountLoggedIn != null) OnAccountLoggedIn(from.account);
                    }
                    else
                    {
                        Lobby.Send(from, LobbyKind.LogInFailed, name, (int)error.Value);
                        if (OnLogInFailed != null) OnLogInFailed(name, error.Value);
                    }
                    return true;
                case LobbyKind.Registered:
                    if (OnAccountRegistered != null) OnAccountRegistered(new Account(msg.Read<string>()));
                    return true;
                case LobbyKind.RegisterFailed:
                    name = msg.Read<string>();
                    if (OnRegisterFailed != null) OnRegisterFailed(name, (AccountError)msg.Read<int>());
                    return true;
                case LobbyKind.LoggedIn:
                    loggedInAccount = new Account(msg.Read<string>());
                    if (OnAccountLoggedIn != null) OnAccountLoggedIn(loggedInAccount);
                    return true;
                case LobbyKind.LogInFailed:
                    name = msg.Read<string>();
                    if (OnLogInFailed != null) OnLogInFailed(name, (AccountError)msg.Read<int>());
                    return true;
            }
            return false;
        }

        // In the lobby: a peer left, so its account is logged out.
        internal static void PeerLeft(LobbyPeer peer)
        {
            Account account = peer.account;
            if (account == null) return;
            peer.account = null;
            s_LoggedIn.Remove(account.name);
            if (OnAccountLoggedOut != null) OnAccountLoggedOut(account);
        }

        // In a client: the lobby connection ended.
        internal static void Left()
        {
            Account account = loggedInAccount;
            if (account == null) return;
            loggedInAccount = null;
            if (OnAccountLoggedOut != null) OnAccountLoggedOut(account);
        }
    }
}
