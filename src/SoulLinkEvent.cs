/*
 * Callback carrying the attacker, the damage amount, the army and the element of a soul link hit.
 */
using UnityEngine;

public delegate void SoulLinkEvent(Formation attacker, float damage, Army army, ElementEnum element);
