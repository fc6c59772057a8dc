/*
 * Fires volleys of pooled projectile models and handles what happens to them afterwards. Execute
 * advances an iterator built by Reset: while IsAllowed holds, it waits out IsWait, then for
 * RepeatsCount repeats spawns InstancesCount models spread by the grouping data, calls Finalize
 * and checks for reload. Models report collisions, out-of-range and destruction back through
 * events. Those handlers deal damage through pooled dealers, may start a secondary executor, and
 * play effects and sounds. Transform, Owner and GetDamageHandler must be set, and Init called,
 * before the first Execute.
 */
using System;
using System.Collections;
using Oblelin.Engine.Events;
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;
using Game.Combat.Scripts.Weapons_New.DamageSources.Trap;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.General.Scripts.Player.Base;
using UnityEngine;
using General.DataStructures;
using Cinemachine.Utility;

namespace Game.Combat.Scripts.Weapons_New.DamageSources
{
	public class BulletV2Executor : IDamageSourceExecutor
	{
		private readonly BulletV2Config m_config;
		/// <summary>
		/// Recomputed in the Owner setter from the new owner, with the previous value passed in.
		/// </summary>
		private SoundEvent.Type m_soundType = SoundEvent.Type.NULL;
		private IEnumerator m_enumerator;
		/// <summary>
		/// Taken from the config in Init, so Update and firing need Init to have run first.
		/// </summary>
		private GroupingData m_groupingData;

		/// <summary>
		/// True while a volley is being fired, so Update does not attenuate the spread in the
		/// middle of a burst.
		/// </summary>
		private bool m_blockAttenuate;
		/// <summary>
		/// Set only by Destroy and not cleared by Reset; later collisions return MaxCollisionsCount
		/// without dealing damage.
		/// </summary>
		private bool m_destroyed;

		private WeaponType m_weaponType;

		public bool IsActive { get; set; }
		public bool IsAllowed { get; set; }
		public bool IsWait { get; set; }

		public BaseDamageDealerConfig DealerConfig { get; set; }
		private MapNullable<BaseCharacterLogic> m_owner;
		public MapNullable<BaseCharacterLogic> Owner
		{
			get => m_owner;
			set
			{
				m_soundType = SoundEvent.GetType(value, m_soundType);
				m_owner = value;
			}
		}
		public LayerMask LayerMask { get; set; }
		public TargetBitMask TargetMask { get; set; }
		public Transform Transform { get; set; }
		public Action Finalize { get; set; }
		public Func<bool> CheckReload { get; set; }
		public Func<DamageHandler> GetDamageHandler { get; set; }
		public Func<Vector3> GetTargetPoint { get; set; }

		public BulletV2Executor(BulletV2Config config)
		{
			m_config = config;
			GetTargetPoint = DefaultTargetPoint;
			// Builds the first iterator, so Execute can be called without an explicit Reset.
			Reset();
		}

		private Vector3 DefaultTargetPoint()
		{
			return Transform.position + GetForward() * m_config.Data.MaxDistance;
		}

		public void Init()
		{
			m_groupingData = m_config.Data.GroupingData;

			m_config.Data.PopulateModel();
			// Calls GetDamageHandler, so that delegate must be assigned before Init.
			m_weaponType = GetDamageHandler().WeaponType;
		}
		/// <summary>
		/// Returns false once the iterator has finished; firing again then needs Reset.
		/// </summary>
		public bool Execute() => m_enumerator.MoveNext();
		public void Reset()
		{
			IsActive = false;
			IsAllowed = false;
			IsWait = false;
			m_blockAttenuate = false;
			// Replaces any volley in progress without running its Exit, so the grouping data is
			// not accumulated for it.
			m_enumerator = GetEnumerator();
		}
		public void Destroy()
		{
			Reset();
			m_destroyed = true;
		}
		public float CalculateCost(int baseCost) => baseCost;
		public void Update()
		{
			if (m_blockAttenuate)
			{
				return;
			}

			m_groupingData.Attenuate();
		}

		private Vector3 GetForward()
		{
			Vector3 forward = Transform.forward;
			// When XYZ rotation is off, the forward vector is flattened onto the horizontal plane,
			// e.g. (0, 0.5, 0.866) becomes (0, 0, 1).
			return m_config.Data.AllowXyzRotation ? forward : forward.ProjectOntoPlane(Vector3.up).normalized;
		}

		/// <summary>
		/// Gives NewModel access to this executor through a by-ref struct.
		/// </summary>
		private struct LocalVariables
		{
			public BulletV2Executor self;
		}

		private IEnumerator GetEnumerator()
		{
			LocalVariables locals = new LocalVariables
			{
				self = this
			};
			// The iterator body only starts on the first MoveNext, so IsActive turns true on the
			// first Execute, not on Reset.
			IsActive = true;

			int repeatsCount = m_config.Data.RepeatsCount;
			int lastRepeatIdx = repeatsCount - 1;
			while (IsAllowed)
			{
				m_blockAttenuate = true;
				// Yields one frame per check while waiting, and ends the iterator if IsAllowed is
				// cleared in the meantime.
				while (IsWait)
				{
					yield return null;
					if (!IsAllowed)
					{
						m_blockAttenuate = false;
						IsActive = false;
						yield break;
					}
				}

				for (int repeats = 0; repeats < repeatsCount; repeats++)
				{
					int instancesCount = m_config.Data.InstancesCount;

					Vector3 forward = GetForward();

					int lastInstancesIdx = instancesCount - 1;
					// Spreads instances evenly over 0..1: five instances give a step of 0.25 (0,
					// 0.25, 0.5, 0.75, 1), and a single instance gives 0.
					float angleStep = lastInstancesIdx <= 0 ? 0 : 1f / lastInstancesIdx;
					for (int i = 0; i < instancesCount; i++)
					{
						IBulletV2Model model = NewModel(Transform, ref locals);
						model.Transform.rotation = m_groupingData.GetRotation(angleStep * i, forward);
						model.Init(m_config);
						OnCreationEvent(model);
						// The spawn effect and sounds play once per repeat, on the first instance
						// only.
						if (i <= 0)
						{
							if (m_config.Data.SpawnVisualEffect.IsValid)
							{
								BaseVfxPool.Get(m_config.Data.SpawnVisualEffect.Value).Pop().Play(Transform);
							}

							m_config.Data.SpawnEvent.Post(Transform.gameObject, m_soundType);
							m_config.Data.AttachedEvent.Post(model.GameObject, m_soundType);
						}
					}

					Finalize?.Invoke();

					// A reload ends the volley early, closes it with Exit and finishes the
					// iterator.
					if (CheckReload())
					{
						Exit();
						yield break;
					}

					// The last repeat waits one frame instead of the repeat delay.
					if (repeats == lastRepeatIdx)
					{
						yield return null;
						continue;
					}

					// Yields the remaining time each frame: a delay of 0.1 at a deltaTime of 0.033
					// yields at 0.1, 0.067, 0.034 and 0.001. A negative delay yields nothing.
					for (float time = m_config.Data.RepeatsDelay; time >= 0; time -= Time.deltaTime)
					{
						yield return time;
					}
				}

				// After Exit, the outer loop checks IsAllowed again, so a held trigger starts
				// another volley.
				Exit();
			}

			yield break;

			void Exit()
			{
				m_groupingData.Accumulate();
				m_blockAttenuate = false;
				IsActive = false;
			}
		}

		protected virtual void SetupTransform(IBulletV2Model source, Transform transform)
		{
			Vector3 position = transform.position;
			Quaternion rotation = transform.rotation;

			Transform sourceTransform = source.Transform;
			sourceTransform.position = position;
			sourceTransform.rotation = rotation;
		}
		protected virtual void OnCreationEvent(IBulletV2Model source) { }
		protected virtual void OnDestroyEvent(IBulletV2Model source)
		{
			source.DestroyEvent -= OnDestroyEvent;
			EventBus.Dispatch(DamageSourceEvent.DESTROYED_EVENT, new DamageSourceDestroyedEventArgs
			{
				DamageSource = source
			});
		}
		/// <summary>
		/// Returns the collision count the model should take. A destroyed executor, FALSE and PARRY
		/// return MaxCollisionsCount. Block-like results keep the current count and play no
		/// effects. Any other result adds one and plays the effects.
		/// </summary>
		protected virtual int OnCollisionEvent(IBulletV2Model source, Collider collider, Vector3 point)
		{
			void CollisionVfx()
			{
				if (m_config.Data.CollisionVisualEffect.IsValid)
				{
					BaseVfxPool.Get(m_config.Data.CollisionVisualEffect.Value).Pop().Play(point);
				}
				m_config.Data.CollisionEvent.Post(source.GameObject, m_soundType);
			}

			if (m_destroyed)
			{
				return m_config.Data.MaxCollisionsCount;
			}

			BaseDamageDealer.Result dealResult = DealDamage(source, collider, point);
			switch (dealResult)
			{
				case BaseDamageDealer.Result.FALSE:
				case BaseDamageDealer.Result.PARRY:
					CollisionSource(source);
					CollisionVfx();
					return m_config.Data.MaxCollisionsCount;
				case BaseDamageDealer.Result.BLOCK:
				case BaseDamageDealer.Result.DODGE:
				case BaseDamageDealer.Result.IMMUNE:
				case BaseDamageDealer.Result.SHIELD:
					return source.CollisionCount;
				default:
					CollisionSource(source);
					CollisionVfx();
					return source.CollisionCount + 1;
			}
		}
		private void CollisionSource(IBulletV2Model source)
		{
			BaseBulletData data = m_config.Data;
			// Both extra configs must be set; otherwise no secondary source is spawned.
			if (!data.ExtraDamageDealerConfig || !data.ExtraDamageSourceConfig)
			{
				return;
			}

			// The secondary executor is placed at the projectile's transform, shares its owner,
			// masks and damage handler, and is advanced a single Execute step.
			IDamageSourceExecutor executor = data.ExtraDamageSourceConfig.Value.CreateExecutor();
			executor.Owner = Owner;
			executor.LayerMask = LayerMask;
			executor.TargetMask = TargetMask;
			executor.DealerConfig = data.ExtraDamageDealerConfig;
			executor.Transform = source.Transform;
			executor.GetDamageHandler = GetDamageHandler;
			executor.Init();
			executor.IsAllowed = true;
			executor.Init();
			executor.Execute();
		}
		private BaseDamageDealer.Result DealDamage(IBulletV2Model source, Collider collider, Vector3 point)
		{
			// The dealer is taken from the pool per hit and released right after, and DealToCount
			// carries the model's current collision count.
			BaseDamageDealer dealer = BaseDamageDealerPool.Get(DealerConfig).Pop();
			dealer.ResetData();
			dealer.DealToCount = source.CollisionCount;
			dealer.DamageHandler = GetDamageHandler();
			BaseDamageDealer.Result dealResult = dealer.TryDealTo(collider, source, point);
			dealer.Release();
			return dealResult;
		}

		private void OnOutOfRangeEvent(IBulletV2Model source, Vector3 position)
		{
			void OutOfRangeDealDamage(IBulletV2Model source, Collider collider, Vector3 point)
			{
				BaseDamageDealer dealer = BaseDamageDealerPool.Get(DealerConfig).Pop();
				dealer.ResetData();
				dealer.DealToCount = source.CollisionCount;
				dealer.DamageHandler = GetDamageHandler();
				// Out-of-range damage is dealt at the position with a null collider, and its
				// result is ignored.
				dealer.DealTo(collider, source, point);
				dealer.Release();
			}
			void OutOfRangeVfx()
			{
				if (m_config.Data.OutOfRangeVisualEffect.IsValid)
				{
					BaseVfxPool.Get(m_config.Data.OutOfRangeVisualEffect.Value).Pop().Play(position);
				}

				m_config.Data.OutOfRangeEvent.Post(source.GameObject, m_soundType);
			}

			OutOfRangeDealDamage(source, null, position);
			CollisionSource(source);
			OutOfRangeVfx();
		}

		private IBulletV2Model NewModel(Transform transform, ref LocalVariables locals)
		{
			IBulletV2Model model = m_config.Data.PopModel();
			// The out-of-range handler is subscribed only when OutOfRangeDealTo is enabled.
			if (m_config.Data.OutOfRangeDealTo)
			{
				model.OutOfRangeEvent += OnOutOfRangeEvent;
			}
			model.CollisionEvent += OnCollisionEvent;
			model.DestroyEvent += OnDestroyEvent;
			model.Owner = Owner;
			model.LayerMask = LayerMask;
			model.TargetMask = TargetMask;
			// The model starts at the executor's transform; the caller then overwrites its
			// rotation with the grouping rotation.
			SetupTransform(model, transform);
			model.GameObject.SetActive(true);

			// For BulletData, pooled triggers are attached to the model at zero local offset and
			// carry the executor's owner, masks and handler.
			if (m_config.Data is BulletData data)
			{
				int length = data.TriggerConfigs.Length;
				Trigger[] triggers = new Trigger[length];
				for (int i = 0; i < length; i++)
				{
					Trigger trigger = TriggerPool.Get(data.TriggerConfigs[i].Prefab).Pop();
					trigger.Owner = locals.self.Owner;
					trigger.LayerMask = locals.self.LayerMask;
					trigger.TargetMask = locals.self.TargetMask;
					trigger.GetDamageHandler = locals.self.GetDamageHandler;
					trigger.transform.SetParent(model.Transform);
					trigger.transform.localPosition = Vector3.zero;
					trigger.transform.localRotation = Quaternion.identity;
					trigger.gameObject.SetActive(true);
					triggers[i] = trigger;
				}

				// This subscribes the local OnDestroyEvent, which shadows the class method; it
				// detaches and releases the triggers and then unsubscribes itself.
				model.DestroyEvent += OnDestroyEvent;
				void OnDestroyEvent(IBulletV2Model source)
				{
					model.DestroyEvent -= OnDestroyEvent;

					for (int i = 0; i < length; i++)
					{
						triggers[i].transform.SetParent(null);
						triggers[i].Release();
					}
				}
			}

			// WeaponType is the value cached in Init.
			EventBus.Dispatch(DamageSourceEvent.CREATED_EVENT, new DamageSourceCreatedEventArgs
			{
				WeaponType = m_weaponType,
				DamageSource = model
			});

			return model;
		}
	}
}
