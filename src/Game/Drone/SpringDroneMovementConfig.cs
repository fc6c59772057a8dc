/*
 * Tuning for a spring drone's movement logic, which BaseSpringDroneConfig's Create helper assigns
 * to it. It covers orbit and model radius, weight, height and attachment offsets, floating bob,
 * damping, acceleration and its factor curve, and velocity lerp bounds. It also covers a revolve
 * offset, a warp threshold, patrol speed and obstacle layers. Field initialisers give new assets
 * defaults of weight 1, floating frequency 1.5, magnitude 0.2 and patrol speed 100. Only the
 * revolve offset carries an Inspector bound, −5 to 5.
 */
using UnityEngine;

namespace Game.Drone
{
	[CreateAssetMenu(fileName = "SpringDroneMovementConfig", menuName = "Drone/SpringDroneMovementConfig", order = 0)]
	public class SpringDroneMovementConfig : ScriptableObject
	{
		[SerializeField]          private float         m_radius;
		[SerializeField]          private float         m_modelRadius;
		[SerializeField]          private float         m_weight = 1.0f;
		[SerializeField]          private Vector3       m_heightOffset;
		[SerializeField]          private float         m_floatingFrequency = 1.5f;
		/// <summary>
		/// Exposed as FloatingMagnitude, but Unity saves the value under this field name, so
		/// renaming it drops the value in existing assets unless FormerlySerializedAs is added.
		/// </summary>
		[SerializeField]          private float         m_floatingMagintude = 0.2f;
		[SerializeField]          private Vector3       m_droneContainerOffset;
		[SerializeField]          private Vector3       m_droneCommunicatorOffset;
		[SerializeField]          private float         m_damping;
		/// <summary>
		/// Exposed as Acceleration; renaming this field has the same effect on saved values as the
		/// floating magnitude field above.
		/// </summary>
		[SerializeField]          private float         m_acceleartion;
		[SerializeField]          private AnimationCurve m_accelerationFactorCurve;
		[SerializeField]          private float         m_velocityLerpMin;
		[SerializeField]          private float         m_velocityLerpMax;
		[SerializeField]          private float         m_resolutionYAxisFactor;
		[SerializeField, Range(-5f,5f)] private float m_revolveOffset;
		[SerializeField]          private float         m_warpDistanceThreshold;
		[SerializeField]          private float         m_patrolSpeed = 100f;
		[SerializeField]          private LayerMask     m_obstacleMask;


		
		public float          Radius                    => m_radius;
		public float          ModelRadius               => m_modelRadius;
		public float          Weight                    => m_weight;
		public Vector3        HeightOffset              => m_heightOffset;
		public float          FloatingFrequency         => m_floatingFrequency;
		public float          FloatingMagnitude         => m_floatingMagintude;
		public Vector3        DroneContainerOffset      => m_droneContainerOffset;
		public Vector3        DroneCommunicatorOffset   => m_droneCommunicatorOffset;
		public float          Damping                   => m_damping;
		public float          Acceleration              => m_acceleartion;
		public AnimationCurve AccelerationFactorCurve   => m_accelerationFactorCurve;
		public float          VelocityLerpMin           => m_velocityLerpMin;
		public float          VelocityLerpMax           => m_velocityLerpMax;
		public float          ResolutionYAxisFactor     => m_resolutionYAxisFactor;
		public float          RevolveOffset             => m_revolveOffset;
		public float          WarpDistanceThreshold     => m_warpDistanceThreshold;
		public float          PatrolSpeed               => m_patrolSpeed;
		public LayerMask      ObstacleMask              => m_obstacleMask;
	}
}
