/*
 * Init resets the strike state and starts a coroutine that sets m_started after AOEDelay. Update
 * does nothing until then; after that, it overlaps a sphere each frame and filters the results to
 * the ring's band. Time counts only after the delay. Once it reaches LifeTime, the model drops its
 * collision subscribers and raises ReleaseEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Combat.Scripts.Weapons_New;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;

namespace Oblelin.Game.AI
{
	/// <summary>
	/// A worm strike: after the config's delay, a ring grows from the strike point to Radius +
	/// RingSize over LifeTime and reports each damageable once, when it is inside the ring's band.
	/// </summary>
	public class WormMeleeModel : MonoBehaviour, IDamageSource, IOwner, IReleasable<WormMeleeModel>
	{
		public event Action<WormMeleeModel> ReleaseEvent;
		public event Action<WormMeleeModel, Collider, Vector3> CollisionEvent;

		private const int MAX_COLLISION_COUNT = 16;

		/// <summary>
		/// Static, so every model shares one result buffer; each Update fills it and clears it
		/// within the same call.
		/// </summary>
		private static readonly NonAllocRaycast NON_ALLOC_RAYCAST = new NonAllocRaycast(MAX_COLLISION_COUNT);

		/// <summary>
		/// Damageables already hit during this strike; Init empties it for pooled reuse.
		/// </summary>
		private readonly HashSet<BaseDamageable> m_hits = new HashSet<BaseDamageable>();
		private WormMeleeConfig m_config;
		private float m_time;
		private bool m_started;

		public MapNullable<BaseCharacterLogic> Owner { get; set; }
		public LayerMask LayerMask { get; set; }
		public Oblelin.Engine.General.Runtime.BitMasks.TargetBitMask TargetMask { get; set; }

		public void Init(WormMeleeConfig config)
		{
			m_config = config;
			m_started = false;
			m_time = 0;
			m_hits.Clear();
			StartCoroutine(WaitForStrike());
		}

		private IEnumerator WaitForStrike()
		{
			yield return new WaitForSeconds(m_config.AOEDelay);
			m_started = true;
		}

		private void Update()
		{
			if (!m_started)
				return;

			// Example: LifeTime 0.5 with 0.25 elapsed gives t 0.5 and radius 1.6 with the default
			// sizes. Only results whose Distance is above 1.4 count. A LifeTime of zero or less
			// jumps straight to full size.
			float t = m_config.LifeTime > 0 ? Mathf.Clamp01(m_time / m_config.LifeTime) : 1f;
			float radius = Mathf.Lerp(0, m_config.Radius + m_config.RingSize, t);
			NON_ALLOC_RAYCAST.SphereOverlap(transform.position, radius, LayerMask);

			if (NON_ALLOC_RAYCAST.NotEmpty)
			{
				for (int i = 0; i < NON_ALLOC_RAYCAST.Count; i++)
				{
					NonAllocRaycast.Data result = NON_ALLOC_RAYCAST.Results[i];
					// Results inside the inner edge are skipped, which leaves only the moving
					// ring.
					if (result.Distance > radius - m_config.RingSize && CanHit(result.Collider))
					{
						Vector3 point = result.Collider.transform.position + new Vector3(0, m_config.ImpactHeight, 0);
						CollisionEvent?.Invoke(this, result.Collider, point);
					}
				}

				NON_ALLOC_RAYCAST.Clear();
			}

			// Time only advances after the delay, so LifeTime measures the ring's growth, not the
			// wait.
			m_time += Time.deltaTime;

			if (m_time >= m_config.LifeTime)
			{
				// The executor subscribes again on the next pop, so every subscriber goes here.
				CollisionEvent = null;
				// Cleared so a pooled instance stays idle until Init starts it again.
				m_started = false;
				ReleaseEvent?.Invoke(this);
			}
		}

		/// <summary>
		/// Colliders with no mapped damageable always pass and can be reported every frame. A
		/// mapped damageable passes only the first time, because HashSet.Add returns false for a
		/// duplicate.
		/// </summary>
		private bool CanHit(Collider c)
		{
			return !Map<Collider, BaseDamageable>.Contains(c) || m_hits.Add(Map<Collider, BaseDamageable>.Get(c));
		}
	}
}
