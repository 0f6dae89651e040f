/*
 * Plays the hit effect and restores health to a formation, either as a flat Value or, when
 * IsRelative is set, as Value times the formation's max health.
 */
using UnityEngine;

public class EFFECT_RESTORE_HP : SkillEffect
{

    #region variables

    public float Value;
    public bool IsRelative = false;
    #endregion

    public override void ApplyToFormation(Formation formation)
    {
        formation.PConfig.PlaySkillHitEffect(this);
        FormationPropertyConfigurator fpc = formation.GetFormationPropertyConfig();
        if (IsRelative)
        {
            // A relative Value of 0.2 with max health 500 restores 100.
            fpc.RestoreHealth(Value * fpc.GetMaxHealth());
        }
        else
        {
            fpc.RestoreHealth(Value);
        }
    }
}
