/*
 * Movement agent whose goal is a random point in a circular ring sector. Its arrival test checks
 * the ring and angle limits. DecideTargetPosOffset picks the offset with one of two samplers
 * chosen by the config, or falls back to the base choice. ArriveCheck applies a distance or radius
 * test first and then an angle test, with each mode chosen by the config. The non-generic subclass
 * fixes the aiming config type and exposes the status and lifecycle methods, tagged with the
 * NSubject, NProperty and NMethod attributes from Engine.NGraph.Runtime.
 */
using Engine.NGraph.Runtime;
using Game.General.Scripts.RandomUtils;
using UnityEngine;

namespace Oblelin.Game.AI
{
	public class CircularRingGoalAIMovementAgent<AimConfigT> : AreaGoalAIMovementAgent<CircularRingGoalAIMovementConfig, AimConfigT>
		where AimConfigT : BaseAIAimingConfig
	{
		public CircularRingGoalAIMovementAgent(Transform selfTransform, AIMovementLogic movementLogic, SteeringLogic steeringLogic)
			: base( selfTransform, movementLogic, steeringLogic ) {}

		protected override void DecideTargetPosOffset()
		{
			switch ( m_config.SampleMode )
			{
				case CircularSampleMode.PolarUniform:
					// Config angles are in degrees and the samplers take radians, so 90 becomes
					// about 1.571.
					m_targetPosOffset = RandomVector2Utils.RandomInsideCircularRingPolarZForward( m_config.InnerRadius, m_config.OuterRadius, m_config.MinAngle * Mathf.Deg2Rad, m_config.MaxAngle * Mathf.Deg2Rad );
					break;
				case CircularSampleMode.OrthoUniform:
					m_targetPosOffset = RandomVector2Utils.RandomInsideCircularRingOrthoZForward( m_config.InnerRadius, m_config.OuterRadius, m_config.MinAngle * Mathf.Deg2Rad, m_config.MaxAngle * Mathf.Deg2Rad );
					break;
				// Any other sample mode uses the area agent's own offset choice.
				default:
					base.DecideTargetPosOffset();
					break;
			}
		}

		/// <summary>
		/// Returns false at the first failed check. A mode that has no case in a switch skips that
		/// check entirely.
		/// </summary>
		internal override bool ArriveCheck()
		{
			var offset = GetSelfRelativePos();
			var radius = offset.magnitude;
			switch ( m_config.StopRadiusMode )
			{
				case StopCheckMode.StopDistance:
					// Uses the remaining path distance reported by the movement logic's agent, not
					// the straight-line offset.
					if ( m_movementLogic.Agent.remainingDistance > m_config.StopDistance ) return false;
					break;

				case StopCheckMode.Inherit:
					if ( radius < m_config.InnerRadius || radius > m_config.OuterRadius ) return false;
					break;

				case StopCheckMode.Custom:
					if ( radius < m_config.StopInnerRadius || radius > m_config.StopOuterRadius ) return false;
					break;
			}

			// Atan2(x, z) gives the bearing from +Z toward +X in degrees, within -180 to 180;
			// offset (1, 0, 1) gives 45. The limits are compared without wrapping.
			var angle = Mathf.Atan2( offset.x, offset.z ) * Mathf.Rad2Deg;
			switch ( m_config.StopAngleMode )
			{
				case StopCheckMode.Inherit:
					if ( angle < m_config.MinAngle || angle > m_config.MaxAngle ) return false;
					break;

				case StopCheckMode.Custom:
					if ( angle < m_config.StopMinAngle || angle > m_config.StopMaxAngle ) return false;
					break;
			}

			return true;
		}
	}

	/// <summary>
	/// Fixes the aiming config to CircularRingGoalAIAimingConfig. Each override only forwards to
	/// the base and adds the NMethod tag.
	/// </summary>
	[NSubject]
	public class CircularRingGoalAIMovementAgent : CircularRingGoalAIMovementAgent<CircularRingGoalAIAimingConfig>
	{
		public CircularRingGoalAIMovementAgent(Transform selfTransform, AIMovementLogic movementLogic, SteeringLogic steeringLogic)
			: base( selfTransform, movementLogic, steeringLogic ) {}

		[NProperty]
		public MovementStatus Status => m_status;

		[NMethod]
		public override void Start() => base.Start();

		[NMethod]
		public override void Update() => base.Update();

		[NMethod]
		public override void Interrupt() => base.Interrupt();

		[NMethod]
		public override void OnEnd() => base.OnEnd();

		[NMethod]
		public override bool SuccessRestartCheck() => base.SuccessRestartCheck();
	}
}
