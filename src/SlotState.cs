/*
 * Player slot connection states, including waiting for the database and a failed login.
 */
using UnityEngine;

public enum SlotState
{
    WaitingForDB,
    Connected,
    DisConnected,
    LoginFailed
}
