/*
 * Login failure reasons: wrong password or unknown user.
 */
using UnityEngine;

public enum FailDetailEnum
{
	PasswordNotMatch,
	UserNotExist
}
