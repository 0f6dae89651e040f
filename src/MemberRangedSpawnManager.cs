using System;
using UnityEngine;

/// <summary>
/// Spawns projectiles at set release timings.
/// </summary>
public class MemberRangedSpawnManager : MonoBehaviour {
	public GameObject Projectile;
	public Transform ProjectileSpawnPoint;
	
	private GameObject _spawnedObject;
	public  bool       SpawnOnTarget;
	public  bool       RandomTargetPos    = true;

	public ClientFormationEngagementData TheCombatData { get; set; }
	
	// Update is called once per frame
	void Update () {
		
	}

	#region Owned
	/// <summary>
	/// Spawns a projectile toward the specified target.  Projectile consists of another GameObject associated to this component.
	/// </summary>
	public void SpawnProjectile(GameObject target, ProjectileMotionType angleType) {
		if (Projectile.tag == TagEnum.ProjectileSiegeSkyToGround.ToString()) {
			SpawnSkyToGroundProjectiles(target);
		}
		else if (SpawnOnTarget) {
			SpawnOnTargetLocation(target);
		}
		else {
			SpawnArrowProjectile(target, angleType);
		}
	}

	/// <summary>
	/// Sky to ground projectiles spawn at the target's position with an offset towards the attacker.
	/// </summary>
	private void SpawnSkyToGroundProjectiles(GameObject target) {
		// One pooled effect object is kept per spawner and reused on every later shot.
		if (_spawnedObject == null) {
			_spawnedObject = GameObjectPool.Singleton.RequestForGameObject(Projectile);
		}
		
		// Deactivating first makes the SetActive(true) below a real inactive-to-active transition,
		// so the effect restarts.
		if (_spawnedObject.activeSelf) {
			_spawnedObject.SetActive(false);
		}
		
		// Points from the target back toward the attacker; only its direction is used below.
		Vector3 aggressorDirAndRandom = gameObject.transform.position - target.transform.position;
		
		// Example: a target at (0,0,0) with the attacker due east puts the effect at (10,30,0), 30
		// above and 10 toward the attacker.
		_spawnedObject.transform.position = target.transform.position + new Vector3(0, 30.0f, 0);
		_spawnedObject.transform.position += aggressorDirAndRandom.normalized * 10.0f;

		_spawnedObject.name = "SkyToGroundEfx " + this.gameObject.name;
		GameUtil.AssignChildParent(_spawnedObject, RootManager.Singleton.TheArrows);
		_spawnedObject.SetActive(true);
		
		// The firing flag is set on combat data, so it must be assigned before any shot.
		TheCombatData.HasFiredSiegeProjectile = true;
	}
	
	/// <summary>
	/// Some projectiles will spawn on the target positon.
	/// </summary>
	/// <param name="target"></param>
	private void SpawnOnTargetLocation(GameObject target) {
		if (_spawnedObject == null) {
			_spawnedObject = GameObjectPool.Singleton.RequestForGameObject(Projectile);
		}
		
		if (_spawnedObject.activeSelf) {
			_spawnedObject.SetActive(false);
		}
		
		_spawnedObject.transform.position = target.transform.position;
		_spawnedObject.name = "SpellEfx " + this.gameObject.name;
		GameUtil.AssignChildParent(_spawnedObject, RootManager.Singleton.TheArrows);
		_spawnedObject.SetActive(true);
		ProjectileHitManager hitMan = _spawnedObject.GetComponent(typeof(ProjectileHitManager)) as ProjectileHitManager;
		
		// ThePrefab is set before Reset so the hit manager sees the prefab it came from.
		hitMan.ThePrefab = Projectile;
		// call manually since spawned object is active and no transition for deactive->active
		hitMan.Reset();
		TheCombatData.HasFiredSiegeProjectile = true;
	}

	/// <summary>
	/// Arrow projectile is spawned with a random position and a new SimpleArrowProjectile, an arc formula is used to calculate the arrow's position.
	/// </summary>
	private void SpawnArrowProjectile(GameObject target, ProjectileMotionType angleType) {
		Vector3 targetPos;
		if (!target) {
			return;
		}
		if (RandomTargetPos) {
			// RandomTargetPos scatters arrows within ±3 on x and z and ±2 on y around the target.
			targetPos = GetRandomizedPosition(target.transform.position);
		} else {
			// Without scatter the arrow aims 2 units below the target's pivot.
			targetPos = new Vector3(target.transform.position.x, target.transform.position.y - 2.0f, target.transform.position.z);
		}
		
		// found this to be more consistent
		float firingAngle = 0.0f;
		// Angles are in degrees; None logs a warning and fires nothing, before any pooled object
		// is requested.
		switch (angleType) {
		case ProjectileMotionType.HighAngle:
			firingAngle = 60.0f;
			break;
		case ProjectileMotionType.MidAngle:
			firingAngle = 30.0f;
			break;
		case ProjectileMotionType.LowAngle:
			firingAngle = 5.0f;
			break;
		case ProjectileMotionType.Negative:
			firingAngle = 0.1f;
			break;
		case ProjectileMotionType.None:
			Debug.LogWarning("Selected projectile launch angle is 'None'");
			return;
		}

		// Unlike the other paths, each arrow takes a fresh pooled object, so several can be in
		// flight at once.
		GameObject spawnedArrow = GameObjectPool.Singleton.RequestForGameObject(Projectile, ProjectileSpawnPoint.position);
		VisualEffectManager.Singleton.EnableEffect(spawnedArrow, true);

		spawnedArrow.transform.rotation = Quaternion.LookRotation(targetPos - ProjectileSpawnPoint.position);

		spawnedArrow.name = "Arrow Of " + this.gameObject.name;
		GameUtil.AssignChildParent(spawnedArrow, RootManager.Singleton.TheArrows);

		if (!spawnedArrow.activeSelf) {
			spawnedArrow.SetActive(true);
		}

		SimpleArrowProjectile refSimpArr = spawnedArrow.GetComponent(typeof(SimpleArrowProjectile)) as SimpleArrowProjectile;
		// A destroyed target returns before any position is read, so TargetFormation is set here
		// whenever the arrow is spawned.
		if (target) {
			refSimpArr.TargetFormation = target;
		}
		refSimpArr.ThePrefab = Projectile;
		refSimpArr.FlightType = SimpleArrowProjectile.ArrowFlightType.SlowParabola;
		refSimpArr.FiringAngleDeg = firingAngle;
		refSimpArr.TargetPoint = targetPos;
		// Reset is called after every field is set so the flight starts from these values.
		refSimpArr.Reset();

		AutoDestroyScript destroyScript = spawnedArrow.GetComponent(typeof(AutoDestroyScript)) as AutoDestroyScript;
		// Restarts the auto-destroy timer for a reused pooled arrow.
		destroyScript.Reset();
	}

	/// <summary>
	/// Gets the randomized position.
	/// </summary>
	/// <returns>The randomized position centered around the original.</returns>
	private Vector3 GetRandomizedPosition(Vector3 targetPos) {
		float randomX = UnityEngine.Random.Range(-3.0f, 3.0f);
		float randomY = UnityEngine.Random.Range(-2.0f, 2.0f);
		float randomZ = UnityEngine.Random.Range(-3.0f, 3.0f);
		return targetPos + new Vector3(randomX, randomY, randomZ);
	}
	
	#endregion
}
