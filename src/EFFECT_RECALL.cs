/*
 * Teleports the target formation to the position of its team's game object.
 */
using UnityEngine;

public class EFFECT_RECALL : SkillEffect {

	public override void ApplyToFormation(Formation formation)
	{
		Vector3 pos = formation.GetTeam().gameObject.transform.position;
		formation.TeleportToPosition(pos);
	}
}
