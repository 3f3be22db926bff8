/*
 * Syncs a boss's Spine skin and effects to the Animator's DamageLevel integer: each
 * UpdateDamageSkin call picks the skin by that index, keeps one smoke object for the derived
 * effect level, and spawns an impact destroyed after one second.
 */
namespace Caldevan.BossMode {
	using UnityEngine;
	using Spine.Unity;
	using System;

	public sealed class BossDisplayController : MonoBehaviour {
		[SerializeField] string[] damageSkins = null;
		[SerializeField] GameObject[] smokePrefabs = null;
		[SerializeField] GameObject[] impactPrefabs = null;

		GameObject smoke;
		int smokeLevel = -1;

		public void UpdateDamageSkin() {
			var skeleton = GetComponent<SkeletonAnimator>().skeleton;
			var damageLevel = GetComponent<Animator>().GetInteger("DamageLevel");
			skeleton.SetSkin(damageSkins[damageLevel]);
			UpdateSmoke(damageLevel);
			DisplayImpact(damageLevel);
		}

		/// <summary>
		/// Adds 1 unless damageLevel is 1, plus damageLevel divided by 4: 0 gives 1, 1 gives 0, 3
		/// gives 1, 4 gives 2.
		/// </summary>
		int GetEffectLevelForDamage(int damageLevel) {
			return Convert.ToInt32(damageLevel != 1) + (damageLevel >> 2);
		}

		void UpdateSmoke(int damageLevel) {
			var effectLevel = GetEffectLevelForDamage(damageLevel);
			if(smokeLevel != effectLevel) {
				if(smoke != null) {
					Destroy(smoke);
				}
				smokeLevel = effectLevel;
				smoke = Instantiate(smokePrefabs[smokeLevel], transform, false);
			}
		}

		void DisplayImpact(int damageLevel) {
			var effectLevel = GetEffectLevelForDamage(damageLevel);
			var impact = Instantiate(impactPrefabs[effectLevel], transform, false);
			Destroy(impact, 1f);
		}
	}
}
