/*
 * Holds the designer-set data for the attack drone skill as a Unity asset and builds the skill
 * from it. The skill reads every value through read-only properties.
 */
using Engine.NGraph.Runtime;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Unity.Properties.UI;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = nameof(AttackDroneActiveSkillConfig), 
        menuName = "Skills/Active/" + nameof(AttackDroneActiveSkillConfig), 
        order = 0)]
    public class AttackDroneActiveSkillConfig : BaseActiveSkillConfig
    {
        /// <summary>
        /// Radius and angle bound the cone searched by SearchTargets. The inspector limits the
        /// angle to between 0 and 360.
        /// </summary>
        [SerializeField] private float m_radius;
        [SerializeField, MinMax(0f, 360f)] private float m_angle;
        [SerializeField, Min(0f)] private float m_shootCooldown;
        /// <summary>
        /// Seconds the drone lives after it is spawned; copied into the skill's lifetime counter.
        /// </summary>
        [SerializeField, Min(0f)] private float m_duration;
        [SerializeField] private Skills.AttackDrone.AttackDroneModel m_model;
        [SerializeField] private BaseDamageDealerConfig m_damageDealerConfig;
        [SerializeField] private BaseBulletConfig m_bulletConfig;
        /// <summary>
        /// The skill graph is stepped by Execute, while the drone graph runs only while the drone
        /// is active.
        /// </summary>
        [SerializeField] private NGraphConfig m_graphConfig;
        [SerializeField] private NGraphConfig m_droneGraphConfig;
        /// <summary>
        /// Used in place of the skill's own layer mask during target searches.
        /// </summary>
        [SerializeField] private LayerMask m_targetSearchLayer;
        
        public float Radius => m_radius;
        public float Angle => m_angle;
        public float ShootCooldown => m_shootCooldown;
        public float Duration => m_duration;
        public Skills.AttackDrone.AttackDroneModel Model => m_model;
        public BaseDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;
        public BaseBulletConfig BulletConfig => m_bulletConfig;
        public NGraphConfig GraphConfig => m_graphConfig;
        public NGraphConfig DroneGraphConfig => m_droneGraphConfig;
        public LayerMask TargetSearchLayer => m_targetSearchLayer;
        
        /// <summary>
        /// Each call creates a new skill bound to this same config asset.
        /// </summary>
        public override BaseSkill Create()
        {
            return new AttackDroneActiveSkill(this);
        }
    }
}
