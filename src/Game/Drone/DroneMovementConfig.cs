/*
 * Inspector-tuned movement settings that CameraDroneLogic.Init hands to its DroneMovementLogic.
 * They cover follow placement, the warp distance, follow and go-to speeds, obstacle avoidance,
 * hover height and bobbing, conversation placement and patrol. The Range and Min attributes bound
 * values only while editing in the Inspector; values set from code are not clamped.
 */
using UnityEngine;

namespace Game.Drone
{
	[CreateAssetMenu(fileName = "DroneMovementConfig", menuName = "Drone/DroneMovementConfig", order = 0)]
	public class DroneMovementConfig : ScriptableObject
	{
		/// <summary>
		/// Bounded to 0–360 in the Inspector, as is m_conversationAngle.
		/// </summary>
		[SerializeField, Range(0f, 360f)]                 private float m_followAngle;
		[SerializeField, Min(0)]                          private float m_followRadius;
		[SerializeField, Min(0), Tooltip("Will warp to player if too far")]
		private float                 m_warpDistance;
		[SerializeField, Tooltip("X: distance, Y: smooth time")]
		private AnimationCurve        m_flySmoothTimeVsDistance;
		[SerializeField, Min(0), Tooltip("How fast should the drone follow player?")]
		private float                 m_followSpeed;
		[SerializeField, Min(0), Tooltip("How fast should the drone go to target?")]
		private float                 m_goToSpeed;
		/// <summary>
		/// A bit set of physics layers; only layers whose bits are set count as obstacles.
		/// </summary>
		[SerializeField] private LayerMask            m_obstacleMask;
		[SerializeField, Min(0)] private float        m_droneRadius;
		[SerializeField, Min(0)] private float        m_verticalSharpness;
    /// <summary>
    /// Unlike the Min-bounded fields above, the height and the two floating values below carry no
    /// bound, so negative values are accepted.
    /// </summary>
    [SerializeField] private        float          m_flyHeight;
		[SerializeField] private float                m_floatingFrequency;
		[SerializeField] private float                m_floatingMagnitude;
		[SerializeField, Range(0f, 360f)] private float m_conversationAngle;
		[SerializeField, Min(0)]          private float m_conversationFollowSpeed;
		[SerializeField, Min(0)]          private float m_patrolRadius;
		/// <summary>
		/// With the tooltip's unit, a speed of 90 completes a full 360-degree lap in 4 seconds;
		/// m_patrolRadius sets the size of the circle.
		/// </summary>
		[SerializeField, Tooltip("Unit: degree / sec")]
		private float                 m_patrolSpeed;


		public float              FollowAngle                  => m_followAngle;
		public float              FollowRadius                 => m_followRadius;
		public float              WarpDistance                 => m_warpDistance;
		public AnimationCurve     FlySmoothTimeVsDistance         => m_flySmoothTimeVsDistance;
		public float              FollowSpeed                 => m_followSpeed;
		public float              GoToSpeed                   => m_goToSpeed;
		public LayerMask          ObstacleMask                => m_obstacleMask;
		public float              DroneRadius                 => m_droneRadius;
		public float              VerticalSharpness           => m_verticalSharpness;
		public float              FlyHeight                   => m_flyHeight;
		public float              FloatingFrequency           => m_floatingFrequency;
		public float              FloatingMagnitude           => m_floatingMagnitude;
		public float              ConversationAngle           => m_conversationAngle;
		public float              ConversationFollowSpeed     => m_conversationFollowSpeed;
		public float              PatrolRadius                => m_patrolRadius;
		public float              PatrolSpeed                 => m_patrolSpeed;
	}
}
