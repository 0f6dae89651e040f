/*
 * Delegates for formation contact with a trigger, damage taken by attack type, and formation
 * status changes.
 */
using UnityEngine;

public delegate void ContactListener(Formation triggeringFormation, ContactTrigger contactTrigger);

public delegate void DamageEvent(Formation formation, AttackType attackType);

public delegate void FormationStatusEvent(Formation formation);
