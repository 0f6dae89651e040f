/*
 * How a flow was opened: new player introduction or the options menu.
 */
using UnityEngine;

public enum LaunchType
{
	NewPlayerIntroduction,
	OptionMenuLaunch
}
