/*
 * Passive skill that keeps a drone alive only while the game is in the combat state. Init
 * subscribes to global state changes and replays the current state as a change from the default
 * state, so a skill created mid-combat spawns its drone at once. Destroy replays the reverse
 * change to tear the drone down. Activation creates the drone, wires it to the owner, places it at
 * the owner and registers its movement with the owner's collision resolver. Deactivation
 * unregisters it and destroys the drone object.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Game.Combat.Scripts.Skills.Base;
using Game.Drone;
using General.DataStructures;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
	public class MinigunDronePassiveSkill : BasePassiveSkill<MinigunDronePassiveSkillConfig>
	{
		/// <summary>
		/// Prevents a second spawn, or a second teardown, when the same state change is seen twice.
		/// </summary>
		private bool m_skillActivated;
		
		private BaseSpringDroneLogic m_drone;
		
		private DronesResolveCollisionLogic m_dronesResolveCollisionLogic;

		public MinigunDronePassiveSkill(MinigunDronePassiveSkillConfig config) : base(config)
		{
		}

		public override void Init()
		{
			base.Init();
			EventBus.AddListener<GameStateChangeData>(GameStateEvents.StateChange, OnGameStateChange);
			OnGameStateChange(GameState.Default, MonoSingleton<GameStateManager>.Instance.CurrentGameState);
		}

		public override void Destroy()
		{
			base.Destroy();
			EventBus.RemoveListener<GameStateChangeData>(GameStateEvents.StateChange, OnGameStateChange);
			OnGameStateChange(MonoSingleton<GameStateManager>.Instance.CurrentGameState, GameState.Default);
		}

		public override bool Execute()
		{
			return false;
		}

		private void OnGameStateChange(GameStateChangeData data)
		{
			OnGameStateChange(data.BeforeState, data.AfterState);
		}

		private void OnGameStateChange(GameState before, GameState after)
		{
			if (after == GameState.Combat && !m_skillActivated)
			{
				ActivateSkill();
				return;
			}

			// Leaving combat while a drone exists tears it down; every other transition does
			// nothing.
			if (before == GameState.Combat && m_skillActivated)
			{
				DeactivateSkill();
			}
		}

		private void ActivateSkill()
		{
			m_dronesResolveCollisionLogic = Map<int, DronesResolveCollisionLogic>.Get(Owner.Value.GetHashCode());
			Transform ownerTransform = Owner.Value.transform;

			InstantiateModel();
			m_drone.Owner = Owner;
			// Only drones of this subtype receive the threat source, the damage handler and the
			// masks. Any other type gets just its owner and position.
			if (m_drone is SpringDroneLogic _drone)
			{
				_drone.ThreatSource = Map<int, Oblelin.Game.AI.ThreatSource>.Get(Owner.Value.GetHashCode());
				_drone.GetDamageHandler = GetDamageHandler;
				_drone.LayerMask = LayerMask;
				_drone.TargetMask = TargetMask;
			}
			m_drone.SetPosition(ownerTransform.position);
			m_drone.Init();
			ActivateModel();
			m_dronesResolveCollisionLogic.Add(m_drone.DroneMovementLogic);
			m_skillActivated = true;
		}

		private void DeactivateSkill()
		{
			m_dronesResolveCollisionLogic.Remove(m_drone.DroneMovementLogic);
			DeactivateModel();
			m_skillActivated = false;
		}

		private void InstantiateModel()
		{
			m_drone = Config.MinigunDroneConfig.Create();
		}

		private void ActivateModel()
		{
			// Unparenting puts the drone at the scene root, so it moves in world space rather than
			// with any former parent.
			m_drone.transform.parent = null;
			m_drone.Activate();
		}

		private void DeactivateModel()
		{
			if (!m_drone.IsActive)
			{
				return;
			}

			m_drone.Deactivate();
			Object.Destroy(m_drone.gameObject);
		}

		private Weapons_New.DamageHandler GetDamageHandler()
		{
			return GetSkillDamageHandler();
		}
	}
}
