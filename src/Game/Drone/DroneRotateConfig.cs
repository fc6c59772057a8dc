/*
 * Rotation settings that CameraDroneLogic.Init gives to its DroneRotateLogic: one turn speed for
 * normal state, one for combat, and a vertical aiming offset, all kept non-negative in the
 * Inspector.
 */
using UnityEngine;

namespace Game.Drone
{
	[CreateAssetMenu(fileName = "DroneRotateConfig", menuName = "Drone/DroneRotateConfig", order = 0)]
	public class DroneRotateConfig : ScriptableObject
	{
		[SerializeField, Min(0)] private float m_normalRotateSpeed;
		[SerializeField, Min(0)] private float m_combatRotateSpeed;
		[SerializeField, Min(0)] private float m_aimingVerticalOffset;
		
		
		public float   NormalRotateSpeed     => m_normalRotateSpeed;
		public float   CombatRotateSpeed     => m_combatRotateSpeed;
		public float   AimingVerticalOffset  => m_aimingVerticalOffset;
	}
}
