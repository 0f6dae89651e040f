/*
 * UI sound effects for selection, confirming, cancelling and card add, remove or error.
 */
using UnityEngine;

public enum UISFX
{
    ChangeSelection,
    Confirm,
    Cancel,
    Card_Add,
    Card_Remove,
    Card_Error,
}
