/*
 * Asset config for FixedDamage: a non-negative base damage plus the leveling data it scales with.
 */
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Damages
{
    [CreateAssetMenu(fileName = nameof(FixedDamageConfig), menuName = "Weapons/" + nameof(Damages) + "/" + nameof(FixedDamageConfig))]
    public class FixedDamageConfig : BaseExplosionDamageConfig
    {
        #region Fields

        /// <summary>
        /// A new asset starts with LevelingData defaults, scale 0 and mode 1.
        /// </summary>
        [SerializeField] private LevelingData m_levelingData = new LevelingData();
        /// <summary>
        /// Min(0) keeps the inspector value at zero or above.
        /// </summary>
        [Min(0)] [SerializeField] private float m_damage;

        #endregion

        #region Properties

        public LevelingData LevelingData => m_levelingData;
        public float Damage => m_damage;

        #endregion

        #region Methods

        /// <summary>
        /// Returns a new FixedDamage bound to this config; source is unused.
        /// </summary>
        public override BaseDamage Create(IDamageSource source)
            => new FixedDamage(this);

        #endregion
    }
}
