/*
 * Kills NumberToKill units of the target formation and credits them to the army whose object is
 * found through the task's ArmyNetID.
 */
using UnityEngine;

public class EFFECT_DESTROY_UNIT : SkillEffect
{
	#region variables
	public int NumberToKill;
	#endregion

	public override void ApplyToFormation(Formation formation)
	{
		GameObject armyObject = NetEntitySystem.Singleton.GetNetEntityGameObject(effectTask.ArmyNetID);
		// If no object exists for that net id, no units are killed.
		if (armyObject != null)
		{
			Army attackingArmy = armyObject.GetComponent<ArmyPropertyConfigurator>().TheArmy;
			formation.KillUnits(null, NumberToKill, attackingArmy);
		}


	}
}
