using System;
using UnityEngine;

/// <summary>
/// The two skills one unit type carries: the active one its owner fires, and the passive one
/// applied when the formation is configured. Either may be left empty.
/// </summary>
[Serializable]
public class FormationSkill
{
	public ActorEnum TheActorType;
	public GameObject ActiveSkill;
	public GameObject PassiveSkill;
}
