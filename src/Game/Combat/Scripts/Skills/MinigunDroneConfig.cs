/*
 * Asset holding a minigun drone's settings: its behaviour graph, movement, rotation and shooter
 * configs, a radius, hold-up times for combat and patrol, and a facing angle. It only stores these
 * values and exposes them read-only.
 */
using Engine.NGraph.Runtime;
using Game.Combat.Scripts.Weapons_New.Weapons.Shooter;
using Game.Drone;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = nameof(MinigunDroneConfig), menuName = "Drone/MinigunDroneConfig")]
    public class MinigunDroneConfig : ScriptableObject
    {
        [SerializeField]
        private NGraphConfig m_droneGraphConfig = default;

        [SerializeField]
        private DroneMovementConfig m_droneMovementConfig = default;

        [SerializeField]
        private DroneRotateConfig m_droneRotateConfig = default;

        [SerializeField]
        private ShooterConfig m_shooterConfig = default;

        /// <summary>
        /// Min(0) clamps these values only in the inspector; values written any other way are not
        /// checked.
        /// </summary>
        [SerializeField, Min(0)]
        private float m_radius = default;

        [SerializeField, Min(0)]
        private float m_combatHoldupTime = 3;

        /// <summary>
        /// Inspector defaults are 3 for combat hold-up, 5 for patrol hold-up and 3 for the face
        /// angle, while the radius starts at zero.
        /// </summary>
        [SerializeField, Min(0)]
        private float m_patrolHoldupTime = 5;

        [Min(0)] [SerializeField]
        private float m_targetFaceAngle = 3f;

        public NGraphConfig DroneGraphConfig => m_droneGraphConfig;
        public DroneMovementConfig DroneMovementConfig => m_droneMovementConfig;
        public DroneRotateConfig DroneRotateConfig => m_droneRotateConfig;
        public ShooterConfig ShooterConfig => m_shooterConfig;
        public float Radius => m_radius;
        public float CombatHoldupTime => m_combatHoldupTime;
        public float PatrolHoldupTime => m_patrolHoldupTime;
        public float TargetFaceAngle => m_targetFaceAngle;
    }
}
