/*
 * Collects an effect's particle systems, weapon trails and delayed spawners once, so callers can
 * toggle the delayed spawners together.
 */
using UnityEngine;
	
	public class EffectElementCache : MonoBehaviour {
		public Xft.XWeaponTrail[] weaponTrails { get; set; }

		public ParticleSystem[] particles { get; set; }

		public DelayEffectSpawn[] delays { get; set; }
	
		/// <summary>
		/// Must run before EnableDelay; trails are found only on active objects.
		/// </summary>
		public void Config() {
			particles = GetComponentsInChildren<ParticleSystem>(true);
			weaponTrails = GetComponentsInChildren<Xft.XWeaponTrail>();
			delays = GetComponentsInChildren<DelayEffectSpawn>(true);
		}

		internal void EnableDelay(bool isActive) {
			for(int i = 0; i < delays.Length; i++) {
				delays[i].gameObject.SetActive(isActive);
			}
		}
	}
