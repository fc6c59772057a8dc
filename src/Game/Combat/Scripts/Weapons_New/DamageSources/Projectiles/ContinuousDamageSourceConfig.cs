/*
 * Extends the bullet config with settings shared by continuous sources: how long a hit collider
 * stays on damage cooldown, and the sounds posted when the source is enabled and disabled.
 * Executors it creates are ContinuousExecutor instances.
 */
using UnityEngine;

using Game.Combat.Scripts.Weapons;
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.Combat.Scripts.Weapons_New.Weapons;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles
{
    public abstract class ContinuousDamageSourceConfig<T> : BaseBulletConfig<T>, IContinuousDamageSourceConfig
        where T : BulletModel
    {
        /// <summary>
        /// ContinuousDamageSource uses this as the number of seconds a hit collider stays on its
        /// cooldown list.
        /// </summary>
        [Min(0f)]
        [SerializeField] private float m_damageCooldown = 1f;
        [SerializeField] private SoundEvent m_enableEvent;
        [SerializeField] private SoundEvent m_disableEvent;

        /// <summary>
        /// Exposes the base config's Model as a plain BulletModel for the interface.
        /// </summary>
        public BulletModel BulletModel => Model;
        public float DamageCooldown => m_damageCooldown;
        public SoundEvent EnableEvent => m_enableEvent;
        public SoundEvent DisableEvent => m_disableEvent;

        public override IDamageSourceExecutor CreateExecutor()
        {
            return new ContinuousExecutor(this);
        }

        public override void OnBeforeSerialize()
        {
            base.OnBeforeSerialize();
        }
    }
}
