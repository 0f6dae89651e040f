/*
 * Background music ids with explicit values from zero to eight.
 */
using UnityEngine;

public enum BGM
{
    MainMenu = 0,
    Gatcha = 1,
    Encampment = 2,
    WitchHutSwarm = 3,
    Oriental = 4,
    GameFound = 5,
    Tune_Victory = 6,
    Tune_Defeat = 7,
    ResultScreen = 8,
}
