/*
 * Session outcomes; NULL, at zero, means no result yet.
 */
using UnityEngine;

public enum EndSessionState
{
	NULL,
	WIN,
	LOSE,
	DISCONNECTED,
	WIN_BY_DEFAULT
}
