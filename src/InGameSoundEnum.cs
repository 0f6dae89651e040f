/*
 * In-game sound ids; so far only card selection.
 */
using UnityEngine;

public enum InGameSoundEnum
{
    CardSelect    ,
}
