/*
 * Singleton asset holding the camera drone's movement and rotate configs and a logic reference.
 * CameraDroneLogic.Init passes the two configs on to its movement and rotate logic.
 */
using Oblelin.Engine;
using General.DataStructures;
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Game.Drone
{
	[CreateAssetMenu(fileName = "CameraDroneConfig", menuName = "Drone/CameraDroneConfig")]
	public class CameraDroneConfig : SingletonScriptableObject<CameraDroneConfig>
	{
		[SerializeField] private DroneMovementConfig m_droneMovementConfig;
		[SerializeField] private DroneRotateConfig   m_droneRotateConfig;
		[SerializeField] private CameraDroneLogic    m_droneLogic;
		
		public DroneMovementConfig DroneMovementConfig => m_droneMovementConfig;
		public DroneRotateConfig   DroneRotateConfig   => m_droneRotateConfig;
		public CameraDroneLogic    DroneLogic          => m_droneLogic;
	}
}
