/*
 * Shared inspector settings for explosion-style damages: damage type, explosion data and a
 * critical flag. Each derived damage's Apply passes them to the handler through ApplyDamageType,
 * ApplyExplosionData and ApplyCritical.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Damages.Base
{
    public abstract class BaseExplosionDamageConfig : BaseDamageConfig
    {
        #region Fields

        [SerializeField] private DamageType m_damageType;
        [SerializeField] private ExplosionData m_explosionData;
        [SerializeField] private bool m_hasCriticalDamage;

        #endregion Fields

        #region Properties

        public DamageType DamageType => m_damageType;
        public ExplosionData ExplosionData => m_explosionData;
        public bool HasCriticalDamage => m_hasCriticalDamage;

        #endregion Properties
    }
}
