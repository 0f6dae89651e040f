/*
 * Comparison operators: greater than, lesser than or equal to.
 */
using UnityEngine;

public enum ConditionalEnum
{
    GreaterThan,
    LesserThan,
    EqualTo
}
