/*
 * Runs a charged shot made of ordered stages, each pairing its own child executor with a charge
 * time, an optional pooled effect and start/end sounds. Reset builds a coroutine that Execute
 * steps once per frame. The coroutine waits while IsWait holds, then walks the stages on a running
 * timer. When IsAllowed drops, it fires the child executor of the last completed stage. Finishing
 * every stage enters a final charge that holds until release and then fires the last stage's
 * executor; Reset must run before the first Execute, because only Reset creates the enumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Oblelin.Engine.Events;
using Oblelin.Engine.General.Runtime.BitMasks;
using General.DataStructures;
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources
{
	public class ChargeShotExecutor : IDamageSourceExecutor
	{
		public bool IsActive { get; set; }
		public bool IsAllowed { get; set; }
		public bool IsWait { get; set; }

		public BaseDamageDealerConfig DealerConfig { get; set; }

		private SoundEvent.Type m_soundType = SoundEvent.Type.NULL;

		/// <summary>
		/// Setting the owner also refreshes m_soundType through SoundEvent.GetType, and every stage
		/// and final sound event is resolved with that type.
		/// </summary>
		public MapNullable<BaseCharacterLogic> Owner
		{
			get { return m_owner; }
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
		public Func<Vector3> GetTargetPoint { get; set; }
		public Func<DamageHandler> GetDamageHandler { get; set; }

		private ChargeShotConfig Config { get; }
		private IEnumerator m_enumerator;

		private MapNullable<BaseCharacterLogic> m_owner;

		private readonly IDamageSourceExecutor[] m_executors;
		private readonly Dictionary<IDamageSourceExecutor, BaseVfx> m_visualEffects;
		private BaseVfx m_finalVisualEffect;
		private bool m_hasCharge;
		private Action m_stopCharge;

		/// <summary>
		/// One child is created per stage in config order, so m_executors[i] always matches
		/// ChargeShotData[i]; here the child gets only its dealer config, and the rest comes from
		/// UpdateExecutor.
		/// </summary>
		public ChargeShotExecutor(ChargeShotConfig config)
		{
			Config = config;
			int length = config.ChargeShotData.Length;
			m_executors = new IDamageSourceExecutor[length];
			m_visualEffects = new Dictionary<IDamageSourceExecutor, BaseVfx>();

			for (int i = 0; i < length; i++)
			{
				ChargeShotData chargeShotData = config.ChargeShotData[i];

				IDamageSourceExecutor executor = chargeShotData.DamageSourceConfig.CreateExecutor();
				executor.DealerConfig = chargeShotData.DamageDealerConfig;

				m_executors[i] = executor;
			}
		}

		public void Destroy()
		{
			Reset();

			for (int i = 0; i < m_executors.Length; i++)
			{
				IDamageSourceExecutor executor = m_executors[i];
				executor.Destroy();

				if (m_visualEffects.ContainsKey(executor))
				{
					m_visualEffects[executor].Stop().Release();
				}
			}

			if (m_finalVisualEffect != null)
			{
				m_finalVisualEffect.Stop().Release();
				m_finalVisualEffect = null;
			}
		}

		/// <summary>
		/// Copies this executor's current wiring onto a child but routes Finalize and CheckReload
		/// to the local stubs, so the child never reloads on its own and its finish is reported
		/// once, by ExecuteShot.
		/// </summary>
		private void UpdateExecutor(IDamageSourceExecutor executor)
		{
			executor.Owner = Owner;
			executor.GetDamageHandler = GetDamageHandler;
			executor.LayerMask = LayerMask;
			executor.TargetMask = TargetMask;
			executor.Transform = Transform;
			executor.Finalize = OnFinalize;
			executor.CheckReload = OnCheckReload;
			executor.GetTargetPoint = GetTargetPoint;
		}

		private bool OnCheckReload()
		{
			return false;
		}

		private void OnFinalize()
		{
		}

		/// <summary>
		/// Transform must be set first, since pooled effects are parented to it and each child
		/// receives it before its own Init.
		/// </summary>
		public void Init()
		{
			if (!Config.FinalVisualEffect.IsNull)
			{
				m_finalVisualEffect = BehaviourPool<BaseVfx, BaseVfxPool>.Get(Config.FinalVisualEffect).Pop()
				       .SetParent(Transform);
			}

			for (int i = 0; i < m_executors.Length; i++)
			{
				ChargeShotData chargeShotData = Config.ChargeShotData[i];
				IDamageSourceExecutor executor = m_executors[i];

				if (!chargeShotData.VisualEffect.IsNull)
				{
					m_visualEffects[executor] = BehaviourPool<BaseVfx, BaseVfxPool>.Get(chargeShotData.VisualEffect).Pop()
					          .SetParent(Transform);
				}

				UpdateExecutor(executor);
				m_executors[i].Init();
			}
		}

		public bool Execute()
		{
			return m_enumerator.MoveNext();
		}

		/// <summary>
		/// m_stopCharge ends the running stage's effect and sound, and Finalize fires only if a
		/// charge had been earned. The new enumerator's body runs lazily, so IsActive stays false
		/// until the next Execute.
		/// </summary>
		public void Reset()
		{
			m_stopCharge?.Invoke();

			if (IsActive && m_hasCharge)
			{
				Finalize?.Invoke();
			}

			for (int i = 0; i < m_executors.Length; i++)
			{
				m_executors[i].Reset();
			}

			IsActive = false;
			IsAllowed = false;
			IsWait = false;
			m_enumerator = GetEnumerator();
		}

		public void Update()
		{
			for (int i = 0; i < m_executors.Length; i++)
			{
				m_executors[i].Update();
			}
		}

		public float CalculateCost(int baseCost)
		{
			return baseCost;
		}

		private IEnumerator GetEnumerator()
		{
			IsActive = true;
			int charge = -1;

			// While IsWait holds, the coroutine idles frame by frame and quits without firing if
			// the trigger is released.
			while (IsWait)
			{
				yield return null;

				if (!IsAllowed)
				{
					IsActive = false;
					yield break;
				}
			}

			m_hasCharge = false;

			if (Config.ChargeShotData.Length == 0)
			{
				yield break;
			}

			float timer = 0f;
			charge = -1;

			// Stage times add onto one timer, so overshoot carries over: with stages of 0.5 s and
			// 1 s, stage 0 ends near 0.5 s and stage 1 ends near 1.5 s after the press.
			for (int i = 0; i < Config.ChargeShotData.Length; i++)
			{
				ChargeShotData data = Config.ChargeShotData[i];
				timer += data.ChargeTime;

				// Releasing during stage 0 fires nothing, and releasing during stage i fires
				// executor i-1, the value charge holds then. Released at 1.2 s in the example
				// above, stage 1 stops and executor 0 fires.
				m_hasCharge = i > 0;

				StartCharge(i, data);

				while (timer >= 0)
				{
					if (!IsAllowed)
					{
						StopCharge(i, data);

						IEnumerator enumerator = ExecuteShot();

						while (enumerator.MoveNext()) yield return null;

						m_hasCharge = false;
						IsActive = false;
						yield break;
					}

					yield return timer;
					timer -= Time.deltaTime;
				}

				StopCharge(i, data);
				charge++;
			}

			m_hasCharge = true;

			StartFinalCharge();

			// Fully charged, the final effect and sound run until release, and then the last
			// stage's executor fires.
			while (IsAllowed)
			{
				yield return null;
			}

			StopFinalCharge();

			IEnumerator finalShot = ExecuteShot();

			while (finalShot.MoveNext()) yield return null;

			m_hasCharge = false;
			IsActive = false;

			void StartFinalCharge()
			{
				m_stopCharge = StopFinalCharge;

				if (!Config.FinalVisualEffect.IsNull)
				{
					m_finalVisualEffect.Play();
				}

				if (Owner.IsNull()) return;

				CombatSounds.PostPlayEvent(Config.FinalStartEvent.GetEvent(m_soundType), Owner.Value.gameObject);
			}

			void StopFinalCharge()
			{
				m_stopCharge = null;

				if (!Config.FinalVisualEffect.IsNull)
				{
					m_finalVisualEffect.Stop();
				}

				if (Owner.IsNull()) return;

				CombatSounds.PostStopEvent(Config.FinalEndEvent.GetEvent(m_soundType), Owner.Value.gameObject);
			}

			void StartCharge(int index, ChargeShotData chargeData)
			{
				m_stopCharge = () => StopCharge(index, chargeData);

				if (m_visualEffects.ContainsKey(m_executors[index]))
				{
					m_visualEffects[m_executors[index]].Play();
				}

				if (Owner.IsNull()) return;

				CombatSounds.PostPlayEvent(chargeData.StartEvent.GetEvent(m_soundType), Owner.Value.gameObject);
			}

			void StopCharge(int index, ChargeShotData chargeData)
			{
				m_stopCharge = null;

				if (m_visualEffects.ContainsKey(m_executors[index]))
				{
					m_visualEffects[m_executors[index]].Stop();
				}

				if (Owner.IsNull()) return;

				CombatSounds.PostStopEvent(chargeData.EndEvent.GetEvent(m_soundType), Owner.Value.gameObject);
			}

			// Allows the chosen child for one step, then withdraws permission and steps it until
			// its coroutine ends, yielding each frame; only then does this executor's Finalize
			// fire.
			IEnumerator ExecuteShot()
			{
				if (!m_hasCharge)
				{
					yield break;
				}

				UpdateExecutor(m_executors[charge]);
				m_executors[charge].IsAllowed = true;
				m_executors[charge].Execute();
				yield return null;

				m_executors[charge].IsAllowed = false;

				while (m_executors[charge].Execute())
				{
					yield return null;
				}

				Finalize?.Invoke();
			}
		}
	}
}
