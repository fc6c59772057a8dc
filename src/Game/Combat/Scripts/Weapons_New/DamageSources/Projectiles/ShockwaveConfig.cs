/*
 * Defines a ScriptableObject asset with the tuning for Shockwave: start and maximum radius, angle
 * and spread speed in units per second. Create adds a Shockwave component wired to this config.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles
{
    [CreateAssetMenu(fileName = "ShockwaveConfig", menuName = "Weapons/DamageSources/Projectiles/ShockwaveConfig")]
    public class ShockwaveConfig : ContinuousDamageSourceConfig<ShockwaveModel>
    {
        [SerializeField] private float m_initialRadius = 0.1f;
        /// <summary>
        /// With the default values, the wave grows from 0.1 to 6 at 10 units per second.
        /// </summary>
        [SerializeField] private float m_maxRadius = 6f;
        [SerializeField] private float m_angle = 360f;
        [SerializeField] private float m_spreadSpeed = 10f;

        public float InitialRadius => m_initialRadius;
        public float MaxRadius => m_maxRadius;
        public float Angle => m_angle;
        public float SpreadSpeed => m_spreadSpeed;   

        public override BaseDamageSource Create(GameObject gameObject)
        {
            Shockwave shockwave = gameObject.AddComponent<Shockwave>();
            shockwave.Config = this;
            return shockwave;
        }
    }
}
