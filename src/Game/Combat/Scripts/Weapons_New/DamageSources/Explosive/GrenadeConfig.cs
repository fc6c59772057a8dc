/*
 * Grenade config asset that adds throw shaping: a maximum throw distance and a curve that gives
 * arc height relative to distance.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Explosive
{
    [CreateAssetMenu(fileName = "GrenadeConfig", menuName = "Weapons/DamageSources/Explosive/GrenadeConfig")]
    public class GrenadeConfig : BaseExplosiveConfig
    {
        /// <summary>
        /// BaseGrenade samples this curve at distance divided by MaxDistance, so its x axis runs
        /// from 0 to 1. The default is flat at one third.
        /// </summary>
        [SerializeField]
        [Tooltip("Height Factor = TRAJECTORY_MAX_HEIGHT / DISTANCE(FROM,TO)")]
        private AnimationCurve m_heightFactor = AnimationCurve.Constant(0f, 1f, DEFAULT_FACTOR);

        [SerializeField] private float m_maxDistance;

        public AnimationCurve HeightFactor => m_heightFactor;
        public float MaxDistance => m_maxDistance;

        protected override BaseDamageSource Create(ExplosiveModel model) => Create<Grenade, GrenadeConfig>(model);

        private const float DEFAULT_FACTOR = 1f / 3f;
    }
}
