/*
 * Tracks a weapon's heat on a scale from 0 to 1. Heat is fed by the Finalize callbacks of
 * damage-source executors. The constructor appends one heat-adding action to each executor's
 * Finalize, and Destroy removes those same actions. Update cools heat down only outside a
 * Start/End span and only once the cooldown set by the last heat gain has run out. When
 * overheated, heat falls at a separate rate and the overheated state holds until heat reaches 0.
 */
using System;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Engine.OperationGraph.Operations.Interfaces;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Weapons
{
	public sealed class HeatHandler : IHeatHandler
	{
		private readonly IDamageSourceExecutor[] m_executors;
		/// <summary>
		/// m_actions[i] is the delegate attached to m_executors[i], kept so that Destroy can detach
		/// exactly that delegate.
		/// </summary>
		private readonly Action[] m_actions;

		public event Action<bool> OverheatedEvent;

		private bool m_isHandling;
		private bool m_isOverheated;
		private float m_reductionRate;
		private float m_overheatReductionRate;
		private float m_heat;
		private float m_cooldown;
		private float m_shotCooldown;
		private float m_overheatCooldown;

		public bool IsOverheated
		{
			get => m_isOverheated;
			// OverheatedEvent fires only when the state actually changes.
			private set
			{
				if (m_isOverheated != value)
					OverheatedEvent?.Invoke(value);

				m_isOverheated = value;
			}
		}

		public float Heat
		{
			get => m_heat;
			// The value is clamped into [0, 1]. For example, 0.9 + 0.3 is stored as 1.
			private set => m_heat = Mathf.Clamp01(value);
		}

		public HeatHandler(
			IDamageSourceExecutor[] executors, 
			float[] accumulationRates, 
			float reductionRate,
			float overheatReductionRate,
			float shotCooldown,
			float overheatCooldown
		)
		{
			m_executors = executors;
			
			m_reductionRate = reductionRate;
			m_overheatReductionRate = overheatReductionRate;
			
			m_shotCooldown = shotCooldown;
			m_overheatCooldown = overheatCooldown;

			var count = executors.Length;
			m_actions = new Action[count];

			for (var i = 0; i < count; i++)
			{
				var executor = m_executors[i];
				// accumulationRates is indexed in step with executors, so it needs at least as
				// many items.
				var rate = accumulationRates[i];

				if (executor is ContinuousExecutor)
				{
					void Action()
					{
						// Dividing deltaTime by 1/60 s turns rate into a per-frame amount at 60
						// fps. At 30 fps (deltaTime ≈ 0.0333) each frame adds twice the rate.
						var deltaRate = rate * (Time.deltaTime / 0.016666668f);
						AddHeat(deltaRate);
					}

					AddAction(executor, Action, ref i);
				}
				else
				{
					void Action() => AddHeat(rate);

					AddAction(executor, Action, ref i);
				}
			}
		}
		
		public void Destroy()
		{
			for (var i = 0; i < m_executors.Length; i++)
			{
				var executor = m_executors[i];
				
				executor.Finalize -= m_actions[i];
			}
		}

		private void AddHeat(float rate)
		{
			Heat += rate;

			// Reaching 1 sets the overheated state. The cooldown that must pass before cooling
			// then becomes the longer or shorter of the two configured delays, depending on the
			// state.
			IsOverheated = Heat >= 1;

			m_cooldown = IsOverheated ? m_overheatCooldown : m_shotCooldown;
		}

		public void Start() => m_isHandling = true;

		public void End() => m_isHandling = false;

		/// <summary>
		/// Cooling is skipped when heat is already 0, while handling is active, or while the
		/// cooldown is still positive. For example, with shotCooldown 0.2, heat starts to fall
		/// about 0.2 s after the last gain.
		/// </summary>
		public void Update()
		{
			if (Heat <= 0)
				return;

			if (m_isHandling)
				return;

			m_cooldown -= Time.deltaTime;
			
			if (m_cooldown > 0)
				return;

			if (IsOverheated)
			{
				Heat -= m_overheatReductionRate * Time.deltaTime;
					
				// Overheating ends only when heat has cooled all the way down to 0.
				IsOverheated = Heat > 0;
			}
			else
				Heat -= m_reductionRate *  Time.deltaTime;
		}

		private void AddAction(IDamageSourceExecutor executor, Action action, ref int index)
		{
			// Combine appends to the existing Finalize delegate instead of replacing it, so other
			// subscribers keep running.
			executor.Finalize = (Action)Delegate.Combine(executor.Finalize, action);
            
			m_actions[index] = action;
		}
	}
}
