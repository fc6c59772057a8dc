/*
 * Defines a ScriptableObject asset for particle bullets: it holds the model, a rotation flag, a
 * default shot and repeat shots. It creates ParticleBullet components and a ParticleBulletExecutor
 * built on this config.
 */
using Game.Combat.Scripts.Weapons_New.VFX;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles
{
    [CreateAssetMenu(fileName = "ParticleBulletConfig", menuName = "Weapons/DamageSources/Projectiles/ParticleBulletConfig")]
    public class ParticleBulletConfig : BaseDamageSourceConfig
    {
        [SerializeField] private ParticleModel m_model;
        [SerializeField] private bool m_allowXyzRotation;
        [SerializeField] private ParticleShotData m_defaultShotData;
        [SerializeField] private ParticleShotData[] m_repeatShots;
        
        public bool AllowXyzRotation => m_allowXyzRotation;
        public ParticleShotData DefaultShotData => m_defaultShotData;
        public ParticleShotData[] RepeatShots => m_repeatShots;
        public ParticleModel Model => m_model;
        
        /// <summary>
        /// Adds the bullet to the model's object and sets its Model and Config before returning it.
        /// </summary>
        public ParticleBullet Create(ParticleModel model)
        {
            ParticleBullet bullet = model.gameObject.AddComponent<ParticleBullet>();
            bullet.Model = model;
            bullet.Config = this;
            return bullet;
        }
        
        /// <summary>
        /// This overload only adds the component, so Config and Model stay unset on the returned
        /// bullet.
        /// </summary>
        public override BaseDamageSource Create(GameObject gameObject)
        {
            return gameObject.AddComponent<ParticleBullet>();
        }
        
        public override Weapons.IDamageSourceExecutor CreateExecutor()
        {
            return new ParticleBulletExecutor(this);
        }
    }
}
