// Stand-in for uLink's enums: connection errors, how a connection ended, RPC receivers and state synchronisation modes.
namespace uLink
{
    public enum NetworkConnectionError
    {
        NoError = 0,
        ConnectionFailed,
        AlreadyConnectedToAnotherServer,
        CreateSocketOrThreadFailure,
        TooManyConnectedPlayers,
        InvalidPassword
    }

    public enum NetworkDisconnection { Disconnected, LostConnection }

    public enum RPCMode { Server, Owner, Others, All }

    // Every mode but Off sends at Network.sendRate; all go over TCP, so Unreliable arrives too.
    public enum NetworkStateSynchronization { Off, ReliableDeltaCompressed, Reliable, Unreliable }
}
