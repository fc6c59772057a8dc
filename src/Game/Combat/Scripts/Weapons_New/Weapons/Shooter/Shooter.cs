/*
 * Runtime shooter driven by a node graph. Init takes a pooled NProcessor for the config's graph,
 * registers the shooter with it, then creates the damage-source executor and wires it up. Each
 * Update ticks the executor, counts down the cooldown, gates the requested action and processes
 * the graph. The graph reaches Action and ResetAction through their NMethod attributes and reads
 * ShooterAction through NProperty. When the executor finalizes, the cooldown restarts from the
 * config and OnFinalizeEvent fires.
 */
using System;
using Oblelin.Engine.General.Runtime.BitMasks;
using Engine.NGraph.Runtime;
using General.DataStructures;
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Weapons.Shooter
{
	[NSubject]
	public class Shooter
	{
		private readonly ShooterConfig m_config;

		private NProcessor m_graphProcessor;
		private IDamageSourceExecutor m_executor;

		public MapNullable<BaseCharacterLogic> Owner { get; set; }
		public Func<Vector3> GetTargetPoint { get; set; }
		public Func<DamageHandler> GetDamageHandler { get; set; }
		public LayerMask LayerMask { get; set; }
		public TargetBitMask TargetMask { get; set; }
		public Transform Transform { get; set; }
		
		[NProperty]
		public ShooterAction ShooterAction { get; set; }

		private bool IsCooldown => Cooldown > 0;
		private float Cooldown { get; set; }
		
		public event Action OnFinalizeEvent;

		public Shooter(ShooterConfig config)
		{
			m_config = config;
		}

		private static DamageHandler GetDefaultDamageHandler()
		{
			return new DamageHandler();
		}

		/// <summary>
		/// Example: with a config Cooldown of 0.5, ACTIVE requests are turned into DISABLED for
		/// about the next 0.5 s.
		/// </summary>
		private void OnFinalize()
		{
			Cooldown = m_config.Cooldown;
			OnFinalizeEvent?.Invoke();
		}

		public void Init()
		{
			m_graphProcessor = ObjectPool<NProcessor>.Pop().Init(m_config.GraphConfig.EntryNode, m_config.GraphConfig);
			m_graphProcessor.Add(this);
			
			m_executor = m_config.DamageSourceConfig.CreateExecutor();
			m_executor.Owner = Owner;
			m_executor.GetDamageHandler = GetDamageHandler;
			// Keeps the executor's own target-point provider when none was supplied.
			m_executor.GetTargetPoint = GetTargetPoint ?? m_executor.GetTargetPoint;
			m_executor.DealerConfig = m_config.DamageDealerConfig;
			m_executor.LayerMask = LayerMask;
			m_executor.TargetMask = TargetMask;
			m_executor.Transform = Transform;
			m_executor.Finalize = OnFinalize;
			// The executor's reload check always answers false.
			m_executor.CheckReload = () => false;
			// Replaces the handler assigned a few lines above, so the executor gets the caller's
			// handler tagged with WeaponType.NONE.
			m_executor.GetDamageHandler = GetModifiedDamageHandler;
			m_executor.Init();
		}

		/// <summary>
		/// Calls GetDamageHandler on every request, so that property must be set before the
		/// executor first asks for a handler.
		/// </summary>
		private DamageHandler GetModifiedDamageHandler()
		{
			return GetDamageHandler
				.Invoke()
				.ApplyWeaponType(WeaponType.NONE);
		}

		public void Destroy()
		{
			// Returns without doing anything when there is no graph processor, as is the case
			// before Init.
			if (!m_graphProcessor)
				return;
			
			m_executor.Destroy();
			
			NProcessorPool.DestroyPush(m_graphProcessor);
			
			m_graphProcessor.Remove(this);
		}

		/// <summary>
		/// Returns true while the graph is RUNNING, and false when it is COMPLETE or in any other
		/// state.
		/// </summary>
		public bool Update(ShooterAction action)
		{
			m_executor.Update();
			UpdateCooldown();
			
			// Only ACTIVE is gated. During a cooldown it becomes DISABLED, and any other requested
			// action passes through unchanged.
			ShooterAction = action == ShooterAction.ACTIVE
				? IsCooldown ? ShooterAction.DISABLED : ShooterAction.ACTIVE
				: action;

			switch (m_graphProcessor.Process())
			{
				case NState.RUNNING:
					return true;
				case NState.COMPLETE:
					return false;
				default:
					return false;
			}
		}

		private void UpdateCooldown()
		{
			if (!IsCooldown)
				return;

			Cooldown -= Time.deltaTime;
			Cooldown = Mathf.Clamp(Cooldown, 0, float.MaxValue);
		}

		[NMethod]
		public bool Action()
		{
			// Owner, handler and masks are copied again on every call, so changes made after Init
			// still reach the executor.
			m_executor.Owner = Owner;
			m_executor.GetDamageHandler = GetModifiedDamageHandler;
			m_executor.LayerMask = LayerMask;
			m_executor.TargetMask = TargetMask;
			m_executor.IsAllowed = ShooterAction == ShooterAction.ACTIVE;
			
			var result = m_executor.Execute();
			
			// A failed execution resets the executor right away.
			if (!result)
				ResetAction();

			return result;
		}

		[NMethod]
		public void ResetAction()
		{
			m_executor.Reset();
		}

		/// <summary>
		/// Lets callers write if (shooter) as a null check.
		/// </summary>
		public static implicit operator bool(Shooter shooter) => shooter != null;
	}
}
