/*
 * Exposes the serialized ParticleEmitter that ParticleBullet drives through Model.ParticleEmitter.
 */
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;
using UnityEngine.Serialization;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles
{
    public class ParticleModel : BulletModel
    {
        [SerializeField, FormerlySerializedAs("m_flameVfx")] private ParticleEmitter m_particleEmitter;

        public ParticleEmitter ParticleEmitter => m_particleEmitter;
    }
}
