/*
 * Holds per-unit animation tuning values set in the inspector, with no behaviour of its own.
 * Attack delays, contact distances, knockback flags, projectile flight types, shoot delays and
 * shoot times each come in A, B and C variants. The remaining fields cover hit, knockback,
 * movement speed, attack radius and spell animation speed.
 */
using UnityEngine;

public class MemberAnimationData : MonoBehaviour {
    public float AttackDelayA = 0;
    public float AttackDelayB = 0;
    public float AttackDelayC = 0;

    public float ContactDistanceA = 0;
    public float ContactDistanceB = 0;
    public float ContactDistanceC = 0;

    public bool KnockbackFlagA = false;
    public bool KnockbackFlagB = false;
    public bool KnockbackFlagC = false;

    public float GetHitTotalTime = 0;

    public float GetHitMinDistance = 0;
    public float KnockBackRecoveryTime = 0;

    public float KnockBackAttackRadius =0;
    public float KnockBackDistance =0;

    public float AnimationMoveSpeed = 4f;
    public float AttackRadius = 5f;

	public ProjectileMotionType ProjectileFlightTypeA = ProjectileMotionType._;
	public ProjectileMotionType ProjectileFlightTypeB = ProjectileMotionType._;
	public ProjectileMotionType ProjectileFlightTypeC = ProjectileMotionType._;


    public float ShootProjectileDelayA = 0;
    public float ShootProjectileDelayB = 0;
    public float ShootProjectileDelayC = 0;


    public float ShootAnimationTimeA = 0;
    public float ShootAnimationTimeB = 0;
    public float ShootAnimationTimeC = 0;

    public float SpellAnimSpeedMod = 1;
}
