/*
 * UI sound ids whose trailing comments record their values, zero to two.
 */
using UnityEngine;

public enum UISoundEnum
{
    UI_Selection      ,//[0]
    UI_Cancel          ,//[1]
    UI_ItemBought     ,//[2]
}
