/*
 * Contract for a controller that updates movement, reports whether the player is moving and
 * handles having nothing selected.
 */
using UnityEngine;

public interface IController
{
    void UpdateMovment();
    bool IsPlayerMoving();
    void UpdateNoSelected();
}
