/*
 * Combat settings for a spring drone: the shooter config for its weapon, how often it searches for
 * targets, its attack radius, facing angle and vertical aiming offset. SpringDroneConfig.Create
 * hands this asset to the drone's combat logic.
 */
using Game.Combat.Scripts.Weapons_New.Weapons.Shooter;
using UnityEngine;

namespace Game.Drone
{
	[CreateAssetMenu(fileName = "SpringDroneCombatConfig", menuName = "Drone/SpringDroneCombatConfig", order = 0)]
	public class SpringDroneCombatConfig : ScriptableObject
	{
		[SerializeField]          private ShooterConfig m_shooterConfig;
		/// <summary>
		/// Has no Min bound, unlike the fields below, so the Inspector accepts negative values
		/// here.
		/// </summary>
		[SerializeField]          private float          m_searchInterval;
		[SerializeField, Min(0)]  private float          m_attackRadius;
		[SerializeField, Min(0)]  private float          m_targetFaceAngle;
		[SerializeField, Min(0)]  private float          m_aimingVerticalOffset;
		

		public ShooterConfig ShooterConfig        => m_shooterConfig;
		public float          SearchInterval       => m_searchInterval;
		public float          AttackRadius         => m_attackRadius;
		public float          TargetFaceAngle      => m_targetFaceAngle;
		public float          AimingVerticalOffset => m_aimingVerticalOffset;
	}
}
