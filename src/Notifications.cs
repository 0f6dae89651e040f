/*
 * Unity component whose enable and disable hooks and notification handler all have empty bodies,
 * so attaching it has no effect beyond referencing the Sony common dialog and saved-game
 * namespaces.
 */
using UnityEngine;
using Sony.PS4.Commondialog;
using Sony.PS4.SavedGame;

/// <summary>
/// Notifications class.
/// </summary>
public class Notifications : MonoBehaviour
{
    #region i/f
    #region MonoBehaviour Hooks
    void OnEnable()
    {
    }

    void OnDisable()
    {
    }
    #endregion // MonoBehaviour Hooks
    #endregion // i/f

    #region Private Methods
    private void HandlePS3Notification(uint subsystem, uint index, uint notification, uint status)
    {
    }
    #endregion // Private Methods
}
