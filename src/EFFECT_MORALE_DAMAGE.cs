/*
 * Plays the hit effect and changes a formation's morale. A positive MoraleDamage is dealt as
 * morale damage, and a zero or negative one is recovered as its negation.
 */
using UnityEngine;

public class EFFECT_MORALE_DAMAGE : SkillEffect
{

	#region variables
    public float MoraleDamage;
	#endregion

	public override void ApplyToFormation(Formation formation)
	{
		formation.PConfig.PlaySkillHitEffect(this);
        // MoraleDamage -8 recovers 8 morale; 0 takes the recover branch with 0.
        if (MoraleDamage > 0)
    	    formation.TakeMoraleDamage(MoraleDamage);
        else
            formation.PConfig.RecoverMorale(-MoraleDamage);
	}
}
