/*
 * Deals combat damage to a formation on behalf of the army found by the task's ArmyNetID. The hit
 * effect plays even when that army object is missing, but then no damage is dealt. Damage is
 * either fixed or rolled between MinDamage and Damage, may be raised back to the full Damage by a
 * nearby friendly fire unit, and can be scaled by the target's max health.
 */
using UnityEngine;
using System.Collections.Generic;

public class EFFECT_DO_DAMAGE : SkillEffect
{

	#region variables
    public float Damage;
    public bool IsHealthRatio;
    public float MinDamage = -1;
    public MaxDamageConditionEnum MaxDamageCondition;
    public float MaxDamageCondValue = 0;

	#endregion

	public override void ApplyToFormation(Formation formation)
	{

		formation.PConfig.PlaySkillHitEffect(this);

		GameObject attackingArmy = NetEntitySystem.Singleton.GetNetEntityGameObject(effectTask.ArmyNetID);
		if (attackingArmy != null) {
			float finalDamage = Damage;

	        // A negative MinDamage, as in the default -1, keeps the fixed Damage; with MinDamage
	        // 10 and Damage 20, a float from 10 to 20 is rolled.
	        if (MinDamage >= 0)
	        {
	            finalDamage = UnityEngine.Random.Range(MinDamage, Damage);
	            // Under this condition, any other live, non-static fire formation on the caster's
	            // team within MaxDamageCondValue of the target (widened by that formation's
	            // radius) restores the full Damage.
	            if (MaxDamageCondition == MaxDamageConditionEnum.NearbyFriendlyFireUnit)
	            {
	                List<Formation> formations = EffectManager.Singleton.GetAllFormationsInDistance(formation.GetPosition(), MaxDamageCondValue);
	                for (int i = 0; i < formations.Count; i++)
	                {
	                    if (formations[i] == formation)
	                        continue;
	                    if (EffectManager.Singleton.IsValidTarget(effectTask.TheTeam, formations[i], TargetType.UNITS_FRIENDLY_FIRE))
	                    {
	                        finalDamage = Damage;
	                        break;
	                    }
	                }
	            }
	        }

			Army scrArmy = attackingArmy.GetComponent<ArmyPropertyConfigurator>().TheArmy;
		    // As a ratio, Damage 0.25 against a formation with MaxHealth 400 deals 100; a rolled
		    // value is scaled the same way.
		    if (IsHealthRatio)
		    {
                finalDamage *= formation.GetFormationPropertyConfig().MaxHealth;
		    }
            formation.TakeCombatDamageFrom(caster, finalDamage, scrArmy, false, false, effectTask.SourceElement);


		}

	}
}
