/*
 * Lobby connection and login states, ending with entering the game.
 */
using UnityEngine;

public enum LobbyState
{
    ConnectingToLobby,
    Disconnected,
    LogIn,
    Register,
    WaitForConfirm,
    Game
}
