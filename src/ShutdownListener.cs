/*
 * Parameterless callback run on shutdown.
 */
using UnityEngine;

public delegate void ShutdownListener();
