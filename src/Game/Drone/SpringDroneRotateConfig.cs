/*
 * Rotation tuning for a spring drone's rotate logic: a turn speed that starts at 360 in new assets
 * and a movement-speed threshold, both kept non-negative in the Inspector.
 */
using UnityEngine;

namespace Game.Drone
{
	[CreateAssetMenu(fileName = "SpringDroneRotateConfig", menuName = "Drone/SpringDroneRotateConfig", order = 0)]
	public class SpringDroneRotateConfig : ScriptableObject
	{
		[SerializeField, Min(0)] private float m_rotateSpeed = 360f;
		[SerializeField, Min(0)] private float m_rotateWithMovementSpeedThreshold;
		
		
		public float RotateSpeed                  => m_rotateSpeed;
		public float RotateWithMovementSpeedThreshold => m_rotateWithMovementSpeedThreshold;
	}
}
