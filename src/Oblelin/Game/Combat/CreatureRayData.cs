/*
 * Implements a ray attack that creatures fire from a pool of ray models. CreatureRayData pops or
 * pre-fills pooled models, and CreatureRayExecutor parents each popped ray under the firing
 * transform. Each ray then runs a per-frame coroutine that casts along its forward axis and
 * shortens itself at the first collider whose CollisionEvent handler returns 1. When its duration
 * ends or its owner is gone or dead, the ray detaches, drops its update, range and collision
 * handlers, raises DestroyEvent and ReleaseEvent, and so goes back to its pool. The stop collider,
 * CollisionCount and HeadPosition carry over between frames of one use and are reset by Init.
 */
using System.Collections;
using System.Collections.Generic;
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;
using UnityEngine.VFX;

namespace Oblelin.Game.Combat
{
	/// <summary>
	/// Wraps a ray model reference with a non-negative population, which PopulateModel uses as the
	/// number of instances to pre-create in that model's pool.
	/// </summary>
	[System.Serializable]
	public class CreatureRayDataNullable : ObjectNullable<CreatureRayModel>
	{
		[SerializeField, Min(0)]
		private int m_population;

		public int Population => m_population;
	}

	[System.Serializable]
	public class CreatureRayData : BaseBulletData<CreatureRayDataNullable>
	{
		public override IBulletV2Model PopModel()
		{
			// Looks up the pool keyed by the wrapped model asset and takes one instance from it.
			return CreatureRayPool.Get(Model.Value).Pop();
		}

		public override void PopulateModel()
		{
			// Fills the pool for this model with Population instances ahead of use, so later
			// PopModel calls can draw from it.
			CreatureRayPool.Populate((CreatureRayModel)Model, Model.Population);
		}
	}

	public class CreatureRayExecutor : BulletV2Executor
	{
		public CreatureRayExecutor(BulletV2Config config) : base(config) { }

		protected override void SetupTransform(IBulletV2Model source, Transform transform)
		{
			base.SetupTransform(source, transform);
			// Runs after the base setup so the ray stays parented to the firing transform and
			// follows it while active; Play clears the parent when the ray ends.
			source.Transform.parent = transform;
		}
	}

	public abstract class CreatureRayModel : BulletModel, IBulletV2Model, IReleasable<CreatureRayModel>
	{
		[SerializeField]
		protected VisualEffect m_visualEffect;

		[SerializeField]
		private AnimationCurve m_distanceOverTime;
		[SerializeField, Min(0)]
		private float m_duration;
		[SerializeField, Min(0)]
		private float m_damageDuration;
		
		private readonly HashSet<BaseDamageable> m_hits = new HashSet<BaseDamageable>();
		private NonAllocRaycast m_nonAllocRaycast = new NonAllocRaycast(8);
		/// <summary>
		/// Collider the ray stopped at on an earlier frame; meeting it again shortens the ray
		/// without invoking CollisionEvent, so a target held by the ray is not reported every
		/// frame.
		/// </summary>
		private Collider m_lastCollider;
		private CreatureRayData m_data;

		public MapNullable<BaseCharacterLogic> Owner { get; set; }
		public LayerMask LayerMask { get; set; }
		public TargetBitMask TargetMask { get; set; }
		public Transform Transform => transform;
		public GameObject GameObject => gameObject;
		public int CollisionCount { get; private set; }
		public Vector3 StartPosition { get; private set; }
		public Vector3 HeadPosition { get; private set; }

		public event System.Action<CreatureRayModel> ReleaseEvent;
		public event System.Action<IBulletV2Model> UpdateEvent;
		public event System.Action<IBulletV2Model, Vector3> OutOfRangeEvent;
		public event System.Func<IBulletV2Model, Collider, Vector3, int> CollisionEvent;
		public event System.Action<IBulletV2Model> DestroyEvent;

		/// <summary>
		/// Instances are pooled, so every use must reset hit state here; the ray must already be
		/// placed, since StartPosition captures the current position.
		/// </summary>
		public void Init(BulletV2Config config)
		{
			m_hits.Clear();
			m_data = config.Data as CreatureRayData;
			CollisionCount = 0;
			m_lastCollider = null;
			StartPosition = transform.position;
			StartCoroutine(Play());
		}

		private IEnumerator Play()
		{

			// The ray starts at full length and reports that once before the first frame of
			// casting.
			SetDistance(m_data.MaxDistance);
			HeadPosition = transform.position + transform.forward * m_data.MaxDistance;
			UpdateEvent?.Invoke(this);
			float duration = 0;
			// One iteration per frame; the loop also ends early if the owner reference is null or
			// its damageable is dead.
			while (duration < m_duration)
			{
				if (Owner.IsNull())
				{
					break;
				}

				if (Owner.Value.Damageable.IsDead)
				{
					break;
				}

				// Casting only happens during the first m_damageDuration seconds; after that the
				// ray keeps its last length until m_duration ends.
				if (duration < m_damageDuration)
				{
					// The curve maps elapsed fraction to a length factor: at 0.5 s of a 2 s
					// duration it is sampled at 0.25, and a value of 0.4 with MaxDistance 10 gives
					// a 4-unit cast.
					float maxDistance = m_distanceOverTime.Evaluate(duration / m_duration) * m_data.MaxDistance;

					m_nonAllocRaycast.Clear();
					m_nonAllocRaycast.RayCast(transform.position, transform.forward, maxDistance, LayerMask);
					m_nonAllocRaycast.Sort();

					// Reset each cast so the value reflects only this frame's handler results.
					CollisionCount = 0;

					var results = m_nonAllocRaycast.Results;
					for (int i = 0; i < m_nonAllocRaycast.Count; i++)
					{
						Collider collider = results[i].Collider;

						if (m_lastCollider == collider)
						{
							SetDistance(results[i].Distance);
							HeadPosition = results[i].Point;
							break;
						}

						// Invoked without a null check, so a CollisionEvent handler must be
						// attached before a hit; with several handlers, the last one's return
						// value is used.
						CollisionCount = CollisionEvent.Invoke(this, collider, results[i].Point);
						// A return of 1 makes this collider the new stop point; any other value
						// lets the loop go on to the next result.
						if (CollisionCount == 1)
						{
							m_lastCollider = collider;
							SetDistance(results[i].Distance);
							HeadPosition = results[i].Point;
							break;
						}
					}

					// With nothing hit, the remembered collider is forgotten and the ray returns
					// to full length.
					if (m_nonAllocRaycast.Count == 0)
					{
						m_lastCollider = null;
						SetDistance(m_data.MaxDistance);
						HeadPosition = transform.position + transform.forward * m_data.MaxDistance;
					}

				}
				duration += Time.deltaTime;
				UpdateEvent?.Invoke(this);
				yield return null;
			}
			// Detached so the pooled ray no longer follows the firing transform after it ends.
			transform.parent = null;
			// Subtracting each event from itself empties its handler list, so the next use of this
			// pooled instance starts without handlers from this one.
			UpdateEvent -= UpdateEvent;
			OutOfRangeEvent -= OutOfRangeEvent;
			CollisionEvent -= CollisionEvent;
			DestroyEvent?.Invoke(this);
			ReleaseEvent?.Invoke(this);
		}

		/// <summary>
		/// Subclasses apply the ray's visible length here; it is called at start, on each stop and
		/// when nothing is hit.
		/// </summary>
		protected abstract void SetDistance(float distance);
	}

	public class CreatureRayPool : BehaviourPool<CreatureRayModel, CreatureRayPool> { }
}
