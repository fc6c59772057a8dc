/*
 * Spawns attractor models from the pool at the executor's transform and turns each collision they
 * report into a damage attempt. Init must run first, with DealerConfig and Transform set, because
 * it builds the damage dealer that OnCollisionEvent uses. GetDamageHandler must be set before any
 * collision fires. Execute copies owner, layer mask and target mask onto the model, positions and
 * activates it, announces it on the event bus, and only then initialises it with the config.
 */
using System;
using Oblelin.Engine.Events;
using Oblelin.Engine.General.Runtime.BitMasks;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;

namespace Oblelin.Game.AI
{
	public class AttractorExecutor : IDamageSourceExecutor
	{
		private AttractorConfig m_config;
		public bool IsActive { get; set; }
		public bool IsAllowed { get; set; }
		public bool IsWait { get; set; }
		public BaseDamageDealerConfig DealerConfig { get; set; }
		public MapNullable<BaseCharacterLogic> Owner { get; set; }
		public LayerMask LayerMask { get; set; }
		public TargetBitMask TargetMask { get; set; }
		public Transform Transform { get; set; }
		public Func<bool> CheckReload { get; set; }
		public Func<Vector3> GetTargetPoint { get; set; }
		public Func<DamageHandler> GetDamageHandler { get; set; }
		Action IDamageSourceExecutor.Finalize { get; set; }
		private BaseDamageDealer m_damageDealer;
		public WeaponType Type { get; set; }

		/// <summary>
		/// The default aim point is the executor's own position until a caller replaces
		/// GetTargetPoint.
		/// </summary>
		public AttractorExecutor(AttractorConfig config)
		{
			m_config = config;
			GetTargetPoint = DefaultTargetPoint;
		}

		Vector3 DefaultTargetPoint()
		{
			return Transform.position;
		}

		public float CalculateCost(int baseCost)
		{
			return 0.0f;
		}

		public void Destroy()
		{
			Reset();
		}

		public bool Execute()
		{
			// When IsAllowed is false, no model is taken from the pool.
			if (!IsAllowed)
			{
				return false;
			}

			AttractorModel attractor = BehaviourPool<AttractorModel, AttractorPool>.Get(m_config.Model).Pop();

			attractor.CollisionEvent += OnCollisionEvent;
			attractor.Owner = Owner;
			attractor.LayerMask = LayerMask;
			attractor.TargetMask = TargetMask;

			Vector3 pos = Transform.position;
			Quaternion rot = Transform.rotation;

			Transform attractorTransform = attractor.transform;
			attractorTransform.position = pos;
			attractorTransform.rotation = rot;

			attractor.gameObject.SetActive(true);

			EventBus.Dispatch(DamageSourceEvent.CREATED_EVENT, new DamageSourceCreatedEventArgs
			{
				WeaponType = Type,
				DamageSource = attractor
			});

			// Init runs last and clears the targets and timer left over from the model's previous
			// use in the pool.
			attractor.Init(m_config);

			return false;
		}

		/// <summary>
		/// One damage dealer is reused for every hit. Before each TryDealTo, its data is reset and
		/// it gets a fresh handler tagged with this executor's weapon type. The attractor's current
		/// position is passed as the hit origin.
		/// </summary>
		private void OnCollisionEvent(AttractorModel source, Collider collider, Vector3 point)
		{
			m_damageDealer.ResetData();
			m_damageDealer.DamageHandler = GetDamageHandler().ApplyWeaponType(Type);
			m_damageDealer.TryDealTo(collider, source, source.transform.position);
		}

		/// <summary>
		/// Needs DealerConfig and Transform, and must run before any collision is reported.
		/// </summary>
		public void Init()
		{
			m_damageDealer = DealerConfig.Create(Transform.gameObject);
		}

		public void Reset()
		{
		}

		public void Update()
		{
		}
	}
}
