/*
 * Sound effects played only in menus: gacha and buying items.
 */
using UnityEngine;

public enum MenuOnlySFX
{
    Gatcha    ,
    Item_Buy    ,
}
