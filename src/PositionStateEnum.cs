/*
 * Position states whose values are implicit: Position96 is 0 and Position8 is 5, not the numbers
 * in their names.
 */
using UnityEngine;

public enum PositionStateEnum
{
    Position96,
    Position48,
    Position32,
    Position24,
    Position16,
    Position8
}
