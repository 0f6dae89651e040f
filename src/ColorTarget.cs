/*
 * Parts of a visual that can be tinted, with explicit values zero to three.
 */
using UnityEngine;

public enum ColorTarget
{
    General = 0,
    Label = 1,
    Flag = 2,	
    FlagLogo = 3,
}
