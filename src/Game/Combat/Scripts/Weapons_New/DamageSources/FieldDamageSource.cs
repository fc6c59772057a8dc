/*
 * Collider-based area that, on its first collision, starts a coroutine damaging every tracked
 * damageable each DamageRate seconds. Targets join on enter through the collider-to-damageable map
 * and leave on exit, and the HashSet keeps one entry per target. Enable starts the sounds, the
 * pooled visual effect and the lifetime clock, and Update calls Destroy once LifeTime is reached.
 */
using System.Collections;
using System.Collections.Generic;
using Oblelin.Game.AI;
using General.DataStructures;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources
{
	public class FieldDamageSource : ColliderDamageSource<FieldDamageSourceConfig>
	{
		private HashSet<BaseDamageable> m_damageables = new HashSet<BaseDamageable>();
		private BaseFieldVFX m_visualEffect;
		private float m_lifeTime;
		private bool m_enabled;
		private bool m_dealDamage;

		public override void Enable()
		{
			base.Enable();

			m_lifeTime = 0;
			m_enabled = true;

			CombatSounds.PostPlayEvent(Config.FieldEnableEvent, gameObject);
			CombatSounds.PostPlayEvent(Config.FieldLoopStartEvent, gameObject);
			if (Config.VisualEffect.IsNull) return;

			m_visualEffect = BehaviourPool<BaseFieldVFX, BaseFieldVFXPool>.Get(Config.VisualEffect).Pop();
			m_visualEffect.transform.position = transform.position;
			m_visualEffect.Enable(Config.FieldRadius);
			m_visualEffect.gameObject.SetActive(true);
		}

		public override void Destroy()
		{
			// Clearing the flag and stopping coroutines ends the damage loop before the object
			// goes away.
			m_dealDamage = false;
			StopAllCoroutines();

			CombatSounds.PostStopEvent(Config.FieldLoopEndEvent, gameObject);
			CombatSounds.PostStopEvent(Config.FieldDestroyEvent, gameObject);
			if (!Config.VisualEffect.IsNull)
			{
				m_visualEffect.StopAndRelease();
			}

			Destroy(gameObject);
		}

		private void OnTriggerExit(Collider other)
		{
			var selected = Map<Collider, BaseDamageable>.TryGetValue(other, out var result);

			if (!selected)
				return;
			
			if (!m_damageables.Contains(result))
				return;
			
			m_damageables.Remove(result);
		}
		
		protected override void HandleCollision(Collider collider, Vector3 collisionPoint)
		{
			// The damage loop starts on the first valid collision, even if that collider maps to
			// no damageable.
			if (!m_dealDamage) 
			{
				m_dealDamage = true;
				StartCoroutine(Damage());
			}

			if (!Map<Collider, BaseDamageable>.TryGetValue(collider, out var damageable)) return;
			
			m_damageables.Add(damageable);
			
		}

		private IEnumerator Damage()
		{
			yield return new WaitForFixedUpdate();

			while (m_dealDamage)
			{
				foreach (BaseDamageable damageable in m_damageables)
				{
					// Destroyed Unity objects compare equal to null, so targets gone without an
					// exit are skipped.
					if (damageable == null) continue;
					DamageDealer.DealTo(damageable, this, damageable.transform.position, damageable.DamageAffects);
				}

				yield return new WaitForSeconds(Config.DamageRate);
			}
		}

		private void Update()
		{
			if (!m_enabled) return;

			m_lifeTime += Time.deltaTime;

			// With LifeTime 5 and DamageRate 0.5, a target that stays inside is hit about ten
			// times.
			if (m_lifeTime >= Config.LifeTime)
			{
				Destroy();
			}
		}
	}
}
