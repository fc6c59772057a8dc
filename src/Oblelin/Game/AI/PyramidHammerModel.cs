/*
 * Runs one hammer shockwave: a ring grows from the model's position and reports each mapped
 * damageable it sweeps over once. Init resets state, plays the lightning effect and starts a
 * coroutine. After AOEDelay that coroutine plays the AOE effect and sets m_started. From then on,
 * Update grows the radius from 0 to Radius + RingSize over LifeTime, overlaps a sphere, and raises
 * CollisionEvent for colliders in the ring's band. At LifeTime it empties its collision handlers
 * and raises DestroyEvent, then ReleaseEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;

namespace Oblelin.Game.AI
{
	public class PyramidHammerModel : MonoBehaviour, IDamageSource, IOwner, IReleasable<PyramidHammerModel>
	{
		public event Action<PyramidHammerModel> ReleaseEvent;
		public event Action<PyramidHammerModel, Collider, Vector3> CollisionEvent;
		public event Action<PyramidHammerModel> DestroyEvent;
		
		private const int MAX_COLLISION_COUNT = 16;
		
		private float m_time;
		private bool m_started;
		/// <summary>
		/// Damageables already hit during this activation. Init clears it.
		/// </summary>
		private readonly HashSet<BaseDamageable> m_hits = new HashSet<BaseDamageable>();
		private PyramidHammerConfig m_config;

		/// <summary>
		/// Static, so every hammer shares one buffer of up to 16 results. Each Update fills it and
		/// clears it within the same call.
		/// </summary>
		private static readonly NonAllocRaycast NON_ALLOC_RAYCAST = new NonAllocRaycast(MAX_COLLISION_COUNT);
		
		public MapNullable<BaseCharacterLogic> Owner { get; set; }
		public LayerMask LayerMask { get; set; }
		public Oblelin.Engine.General.Runtime.BitMasks.TargetBitMask TargetMask { get; set; }

		public void Init(PyramidHammerConfig config)
		{
			m_config = config;
			m_started = false;
			m_time = 0;
			m_hits.Clear();
			BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_config.LightningVFX.Value)
				.Pop()
				.Play(transform.position);
			
			StartCoroutine(WaitForVFX());
		}

		private IEnumerator WaitForVFX()
		{
			yield return new WaitForSeconds(m_config.AOEDelay);
			
			BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_config.AoeVFX.Value)
				.Pop()
				.Play(transform.position);

			m_started = true;
		}

		private void Update()
		{
			if (!m_started)
				return;

			// Worked example: Radius 3, RingSize 0.2 and LifeTime 1 give, at 0.5 s, a radius of
			// 1.6, and hits count only beyond 1.4.
			float t = Mathf.Clamp01(m_time / m_config.LifeTime);
			float radius = Mathf.Lerp(0, m_config.Radius + m_config.RingSize, t);
			NON_ALLOC_RAYCAST.SphereOverlap(transform.position, radius, LayerMask);

			if (NON_ALLOC_RAYCAST.NotEmpty)
			{
				for (int i = 0; i < NON_ALLOC_RAYCAST.Count; i++)
				{
					NonAllocRaycast.Data result = NON_ALLOC_RAYCAST.Results[i];
					
					// Only colliders farther than the ring's inner edge count, so targets are hit
					// as the ring passes them, not from inside.
					if (result.Distance > radius - m_config.RingSize)
					{
						if (!CanHit(result.Collider))
							continue;
							
						// The reported point sits ImpactHeight above the collider's transform.
						Vector3 point = result.Collider.transform.position + new Vector3(0, m_config.ImpactHeight, 0);
						CollisionEvent?.Invoke(this, NON_ALLOC_RAYCAST.Results[i].Collider, point);
					}
				}
				
				NON_ALLOC_RAYCAST.Clear();
			}

			// Time advances after the query, so the first started frame checks a radius of 0.
			m_time += Time.deltaTime;

			if (m_time >= m_config.LifeTime)
			{
				// Subtracting the event's own delegate list from itself leaves it empty, which
				// drops every handler before release.
				CollisionEvent -= CollisionEvent;
				DestroyEvent?.Invoke(this);
				ReleaseEvent?.Invoke(this);
			}
		}

		/// <summary>
		/// Colliders with no mapped damageable always pass, on every frame. Mapped ones pass only
		/// the first time, because HashSet.Add returns false for duplicates.
		/// </summary>
		private bool CanHit(Collider c)
		{
			return !Map<Collider, BaseDamageable>.Contains(c) || m_hits.Add(Map<Collider, BaseDamageable>.Get(c));
		}
	}
}
