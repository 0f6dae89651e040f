// Stand-in for uLobby's Account and AccountError: an account known by its name, and why a log-in or registration failed.
namespace uLobby
{
    public class Account
    {
        public readonly string name;

        internal Account(string name) { this.name = name; }

        public override bool Equals(object obj) { return obj is Account a && a.name == name; }
        public override int GetHashCode() { return name.GetHashCode(); }
        public override string ToString() { return name; }
    }

    // A wrong password answers AccountDisabled (the project's callers read it so).
    public enum AccountError { NotRegistered, AccountDisabled, AccountInUse, NameAlreadyRegistered, Other }
}
