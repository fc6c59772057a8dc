/*
 * Asset that places a drone's projection by a direction angle, a distance and a height, and aims
 * it by pitch and yaw. In the Inspector, pitch is bounded to −90…90 and both other angles to
 * 0–360. Distance and height are unbounded.
 */
using UnityEngine;

namespace Game.Drone
{
	[CreateAssetMenu(fileName = "DroneProjectorConfig", menuName = "Drone/DroneProjectorConfig", order = 0)]
	public class DroneProjectorConfig : ScriptableObject
	{
		[Range(0, 360)] [SerializeField] private float m_projectionDirectionAngle;
		[SerializeField] private float m_projectionDistance;
		[SerializeField] private float m_projectionHeight;
		[Range(-90f, 90f)] [SerializeField] private float m_pitch;
		[Range(0f, 360f)] [SerializeField] private float m_yaw;
		
		
		public float ProjectionDirectionAngle => m_projectionDirectionAngle;
		public float ProjectionDistance       => m_projectionDistance;
		public float ProjectionHeight         => m_projectionHeight;
		public float Pitch                    => m_pitch;
		public float Yaw                      => m_yaw;
	}
}
