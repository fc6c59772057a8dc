/*
 * Asset bundling what one drone type needs. It holds a prefab, a main node graph and an
 * interaction node graph. It also holds sub-configs for general stats, spring movement, spring
 * rotation, combat and projection, and two non-negative timings. The sub-configs are separate
 * assets referenced here, so one of them can be shared by several drone configs. Each property
 * only exposes its field.
 */
using Engine.NGraph.Runtime;
using UnityEngine;

namespace Game.Drone
{
	[CreateAssetMenu(fileName = "DroneConfig", menuName = "Drone/DroneConfig")]
	public class DroneConfig : ScriptableObject
	{
		[SerializeField] private DroneLogic              m_prefab;
		[SerializeField] private NGraphConfig            m_graphConfig;
		[SerializeField] private NGraphConfig            m_interactionGraphConfig;
		[SerializeField] private DroneGeneralStatsConfig m_generalStatsConfig;
		[SerializeField] private SpringDroneMovementConfig m_springDroneMovementConfig;
		[SerializeField] private SpringDroneRotateConfig   m_springDroneRotateConfig;
		[SerializeField] private DroneCombatConfig       m_combatConfig;
		[SerializeField] private DroneProjectorConfig    m_projectorConfig;
		/// <summary>
		/// The Min attribute bounds these in the Inspector only; values written from code are not
		/// clamped.
		/// </summary>
		[SerializeField, Min(0)] private float           m_combatStateHoldTime;
		[SerializeField, Min(0)] private float           m_inConversationPositionTime;
		
		
		public DroneLogic              Prefab                      => m_prefab;
		public NGraphConfig            GraphConfig                 => m_graphConfig;
		public NGraphConfig            InteractionGraphConfig      => m_interactionGraphConfig;
		public DroneGeneralStatsConfig GeneralStatsConfig          => m_generalStatsConfig;
		public SpringDroneMovementConfig  SpringDroneMovementConfig  => m_springDroneMovementConfig;
		public SpringDroneRotateConfig    SpringDroneRotateConfig    => m_springDroneRotateConfig;
		public DroneCombatConfig       CombatConfig                => m_combatConfig;
		public DroneProjectorConfig    ProjectorConfig             => m_projectorConfig;
		public float                   CombatStateHoldTime         => m_combatStateHoldTime;
		public float                   InConversationPositionTime  => m_inConversationPositionTime;
	}
}
