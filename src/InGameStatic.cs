/*
 * Parameterless callback delegate used for jump notifications.
 */
using UnityEngine;

public delegate void JumpDelegate();
