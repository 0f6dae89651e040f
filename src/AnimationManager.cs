/*
 * Plays a named clip on a unit's Animation component and, for some clip names, also plays a
 * matching effect through the unit's effect manager. The string constants are the clip names that
 * callers pass in. PlayAnimationAndEffect sets the clip's speed first, and that lookup doubles as
 * the check that the clip exists. It then cross-fades to the clip and maps the name to an
 * EffectEnum value. Names with no case in the switch, such as Hit, Walk, Potion and the strafe and
 * fire clips, play with no effect.
 */
using UnityEngine;

public class AnimationManager {
    public const string Atk_A = "Atk_A";
    public const string Atk_B = "Atk_B";
    public const string Atk_C = "Atk_C";
    public const string BattleS = "BattleS";
    public const string Hit = "Hit";
    public const string Idle = "Idle";
    public const string KnockBack_A = "KnockBack_A";
    public const string KnockBack_B = "KnockBack_B";
    public const string KnockBack_C = "KnockBack_C";
    public const string Potion = "Potion";
    public const string Run = "Run";
    public const string Shout = "Shout";
    public const string Static = "Static";
    public const string Strafe_B = "Strafe_B";
    public const string Strafe_F = "Strafe_F";
    public const string Strafe_L = "Strafe_L";
    public const string Strafe_R = "Strafe_R";
    public const string Stun = "Stun";
    public const string Walk = "Walk";

    public const string Build_A = "Build_A";
    public const string Buff = "Buff";
    public const string Spell_A = "Spell_A";
    public const string Spell_B = "Spell_B";
    public const string Death = "Death";

    public const string FireA = "FireA";
    public const string FireB = "FireB";
    public const string FireC = "FireC";
    public const string Shoot = "Shoot";

    /// <summary>
    /// playSpeed scales the clip's playback rate, and the default of 1 plays it at its authored
    /// speed. The speed is set before CrossFade so the fade starts at the requested rate.
    /// </summary>
    public static void PlayAnimationAndEffect(Member unit, Animation animation, string aniName, float playSpeed = 1) {
        try {
            // Unity's Animation indexer returns null for a clip name the component does not hold,
            // so setting speed throws here. The catch logs the unit's name and returns before
            // CrossFade, so a missing clip neither plays nor fires an effect.
            animation [aniName].speed = playSpeed;
        }
        catch (System.Exception) {
            Debug.LogError (unit.gameObject.name + " has missing animation name " + aniName);
            return;
        }
        animation.CrossFade (aniName);
        // A unit without an effect manager still animates; only the effect step is skipped.
        if (unit.TheEffectManager == null)
            return;

        // Twelve clip names map to an effect of their own; every other name falls to the default
        // branch and plays no effect.
        switch (aniName) {
            case Atk_A:
                unit.TheEffectManager.PlayEffect (EffectEnum.AtkA);
                break;
            case Atk_B:
                unit.TheEffectManager.PlayEffect (EffectEnum.AtkB);
                break;
            case Atk_C:
                unit.TheEffectManager.PlayEffect (EffectEnum.AtkC);
                break;
            case BattleS:
                unit.TheEffectManager.PlayEffect (EffectEnum.BattleS);
                break;
            case Death:
                unit.TheEffectManager.PlayEffect (EffectEnum.Death);
                break;
            case Idle:
                unit.TheEffectManager.PlayEffect (EffectEnum.Idle);
                break;
            case KnockBack_A:
                unit.TheEffectManager.PlayEffect (EffectEnum.KnockBackA);
                break;
            case KnockBack_B:
                unit.TheEffectManager.PlayEffect (EffectEnum.KnockBackB);
                break;
            case KnockBack_C:
                unit.TheEffectManager.PlayEffect (EffectEnum.KnockBackC);
                break;
            case Run:
                unit.TheEffectManager.PlayEffect (EffectEnum.Run);
                break;
            case Static:
                unit.TheEffectManager.PlayEffect (EffectEnum.Static);
                break;
            case Stun:
                unit.TheEffectManager.PlayEffect (EffectEnum.Stun);
                break;
            default:
                break;
        }
    }
}
