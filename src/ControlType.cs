/*
 * Input source kinds with explicit values: key code, button or axis.
 */
using UnityEngine;

public enum ControlType
{
    KEYCODE = 0,
    BUTTON = 1,
    AXIS = 2 
}
