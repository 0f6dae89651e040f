/*
 * Client screens, from the main menu through matchmaking and play to the results.
 */
using UnityEngine;

public enum ClientGameStateEnum
{
    MainMenu,
    MatchMaking,
    Playing,
    Shop,
    DeckCustomization,
    PostGameResult,
    TITLE = MainMenu
}
