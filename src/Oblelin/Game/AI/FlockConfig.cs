/*
 * Holds flocking tuning values in a ScriptableObject asset created from the AI/FlockConfig menu
 * and exposes them as read-only properties. Flock reads the weights, the radii and MaxForce from
 * it on each update, so edits to the asset change the blend of steering terms without code
 * changes.
 */
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.AI
{
	[CreateAssetMenu(fileName = "FlockConfig", menuName = "AI/FlockConfig")]
	public class FlockConfig : ScriptableObject
	{
		/// <summary>
		/// Alignment, cohesion and separation weight the three terms that ApplySwarmForces
		/// combines.
		/// </summary>
		[SerializeField] private float m_alignmentWeight              = 0.5f;
		[SerializeField] private float m_cohesionWeight               = 0.7f;
		[SerializeField] private float m_separationWeight             = 0.4f;
		[SerializeField] private float m_unitVisibility               = 120.0f;
		/// <summary>
		/// Squared inside AvoidPlayer before the distances are compared.
		/// </summary>
		[SerializeField] private float m_playerAvoidanceRadius        = 3.0f;
		[SerializeField] private float m_mass                         = 3.0f;
		[SerializeField] private float m_neighborObstacleWeight       = 0.1f;
		[SerializeField] private float m_neighborObstacleRadius       = 2.0f;
		[SerializeField] private float m_maxNeighborDistance          = 4f;
		/// <summary>
		/// Passed as the radius to AvoidObstacle when AvoidWalls finds an obstacle cell ahead.
		/// </summary>
		[SerializeField] private float m_wallCellRadius               = 3f;

		/// <summary>
		/// These weights scale the summed steering vectors in Flock.OnUpdate before the sum is
		/// normalized.
		/// </summary>
		[SerializeField] private float m_flockingWeight             = 1f;
		[SerializeField] private float m_flowFieldWeight            = 1f;
		[SerializeField] private float m_wallAvoidanceWeight        = 1f;
		[SerializeField] private float m_playerAvoidanceWeight      = 1f;
		/// <summary>
		/// Upper bound on the length of the velocity change applied in a single flowfield update.
		/// </summary>
		[SerializeField] private float m_maxForce                   = 4f;


		public float AlignmentWeight => m_alignmentWeight;
		public float CohesionWeight => m_cohesionWeight;
		public float SeparationWeight => m_separationWeight;
		public float UnitVisibility => m_unitVisibility;
		public float PlayerAvoidanceRadius => m_playerAvoidanceRadius;
		public float Mass => m_mass;
		public float NeighborObstacleWeight => m_neighborObstacleWeight;
		public float MaxNeighborDistance => m_maxNeighborDistance;

		public float FlockingWeight =>
			m_flockingWeight;

		public float FlowFieldWeight =>
			m_flowFieldWeight;

		public float WallAvoidanceWeight =>
			m_wallAvoidanceWeight;

		public float PlayerAvoidanceWeight =>
			m_playerAvoidanceWeight ;

		public float WallCellRadius => m_wallCellRadius;

		public float MaxForce =>
			m_maxForce;

		public float NeighborObstacleRadius => m_neighborObstacleRadius;
	}
}
