/*
 * Config asset for flames. It holds the particle emitter settings, reports the emitter's maximum
 * distance as the source distance, and adds a Flame component bound to itself when a source is
 * created.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles
{
    [CreateAssetMenu(fileName = "FlameConfig", menuName = "Weapons/DamageSources/Projectiles/FlameConfig")]
    public class FlameConfig : ContinuousDamageSourceConfig<ParticleModel>
    {
        [SerializeField]
        private ParticleEmitterSettings m_emitterSettings;

        public ParticleEmitterSettings EmitterSettings => m_emitterSettings;

        public override float Distance => EmitterSettings.Distance.Max;

        public override BaseDamageSource Create(GameObject gameObject)
        {
            var flame = gameObject.AddComponent<Flame>();
            flame.Config = this;
            return flame;
        }
    }
}
