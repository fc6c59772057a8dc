/*
 * Keeps one damage source, built in Init on an instantiated bullet model, enabled while the
 * trigger is allowed. Each Execute steps a coroutine that refreshes owner, masks, sound type and
 * damage handler, then waits out DamageCooldown frame by frame and calls Finalize every frame.
 * This continues until CheckReload reports true or IsAllowed drops, and then the source is
 * disabled. The owner's enable and disable events toggle the source in between, and cost is
 * charged per frame.
 */
using System;
using System.Collections;
using Oblelin.Engine.Events;
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Game.AI;
using General.DataStructures;
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources
{
	public class ContinuousExecutor : IDamageSourceExecutor
	{
		public bool IsActive { get; set; }
		public bool IsAllowed { get; set; }
		public bool IsWait { get; set; }

		public BaseDamageDealerConfig DealerConfig { get; set; }

		private SoundEvent.Type m_soundType = SoundEvent.Type.NULL;

		public MapNullable<BaseCharacterLogic> Owner
		{
			get { return m_owner; }
			set
			{
				m_soundType = SoundEvent.GetType(value, m_soundType);
				m_owner = value;
				if (m_owner.IsNull()) return;
				// These handlers pause and resume the source only while the executor is both
				// allowed and active.
				m_owner.Value.OnDisableEvent += OnOwnerDisableEvent;
				m_owner.Value.OnEnableEvent += OnOwnerEnableEvent;
			}
		}

		private void OnOwnerEnableEvent()
		{
			if(IsAllowed && IsActive)
				m_damageSource.Enable();
		}

		private void OnOwnerDisableEvent()
		{
			if (IsAllowed && IsActive)
				m_damageSource.Disable();
		}

		public LayerMask LayerMask { get; set; }
		public TargetBitMask TargetMask { get; set; }
		public Transform Transform { get; set; }

		public Action Finalize { get; set; }
		public Func<bool> CheckReload { get; set; }
		public Func<Vector3> GetTargetPoint { get; set; }
		public Func<DamageHandler> GetDamageHandler { get; set; }

		private IContinuousDamageSourceConfig m_config;
		private BaseDamageSource m_damageSource;
		private IEnumerator m_enumerator;
		private BaseDamageDealer m_damageDealer;

		private MapNullable<BaseCharacterLogic> m_owner;

		public ContinuousExecutor(IContinuousDamageSourceConfig config)
		{
			m_config = config;
			m_enumerator = GetEnumerator();
		}

		/// <summary>
		/// DealerConfig and GetDamageHandler must be set first; the dealer and the source share the
		/// bullet model's object, and the created event publishes the source with its weapon type.
		/// </summary>
		public void Init()
		{
			BulletModel bulletModel = UnityEngine.Object.Instantiate(m_config.BulletModel);

			m_damageDealer = DealerConfig.Create(bulletModel.gameObject);
			m_damageDealer.DamageHandler = GetDamageHandler.Invoke();
			m_damageSource = m_config.Create(bulletModel.gameObject);
			m_damageSource.Owner = Owner;
			m_damageSource.DamageDealer = m_damageDealer;
			m_damageSource.ParentTransform = Transform;
			m_damageSource.LayerMask = LayerMask;
			m_damageSource.TargetMask = TargetMask;
			m_damageSource.SoundType = m_soundType;
			
			if (m_damageSource is IContinuousDamageSource continuousDamageSource)
				continuousDamageSource.BulletModel = bulletModel;
			
			m_damageSource.Init();

			EventBus.Dispatch(DamageSourceEvent.CREATED_EVENT, new DamageSourceCreatedEventArgs()
			{
				WeaponType = m_damageDealer.DamageHandler.WeaponType,
				DamageSource = m_damageSource
			});
		}

		public bool Execute()
		{
			return m_enumerator.MoveNext();
		}

		/// <summary>
		/// Needs Init to have run, since it disables m_damageSource.
		/// </summary>
		public void Reset()
		{
			IsActive = false;
			IsAllowed = false;
			IsWait = false;

			m_enumerator = GetEnumerator();
			m_damageSource.Disable();
		}

		public void Destroy()
		{
			Reset();
			m_damageSource.Destroy();
		}

		public float CalculateCost(int baseCost)
		{
			// A base cost of 10 at a 0.02 s frame charges 0.2, so a full second costs about 10.
			return baseCost * Time.deltaTime;
		}

		public void Update() { }

		private IEnumerator GetEnumerator()
		{
			// The body first runs on Execute, after Init, even though the constructor already
			// created the enumerator.
			IsActive = true;

			if (IsAllowed)
			{
				m_damageSource.Enable();
			}

			float delay = 0f;

			while (!CheckReload() && IsAllowed)
			{
				while (IsWait)
				{
					yield return 0;

					if (!IsAllowed)
					{
						m_damageSource.Disable();
						IsActive = false;
						yield break;
					}
				}

				m_damageSource.Owner = Owner;
				m_damageSource.LayerMask = LayerMask;
				m_damageSource.TargetMask = TargetMask;
				m_damageSource.SoundType = m_soundType;
				
				m_damageDealer.DamageHandler = GetDamageHandler.Invoke();

				// The cooldown adds to the leftover delay, so overshoot carries into the next
				// pass; with 0.5 s the handler and masks refresh about every half second.
				delay += m_config.DamageCooldown;

				while (delay >= 0f)
				{
					yield return delay;
					delay -= Time.deltaTime;

					Finalize?.Invoke();
				}
			}

			IsActive = false;
			m_damageSource.Disable();
		}
	}
}
