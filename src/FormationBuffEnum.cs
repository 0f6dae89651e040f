/*
 * Formation stats a buff can target: HP, morale, attack or movement.
 */
using UnityEngine;

public enum FormationBuffEnum
{
	HP,
	Moral,
	Attack,
	Move
}
