/*
 * Asset config for RandomDamage: min and max damage bounds, each with its own leveling data.
 */
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Damages
{
    [CreateAssetMenu(fileName = nameof(RandomDamageConfig), menuName = "Weapons/" + nameof(Damages) + "/" + nameof(RandomDamageConfig))]
    public class RandomDamageConfig : BaseExplosionDamageConfig
    {
        #region Fields

        /// <summary>
        /// Both leveling blocks start at their defaults, scale 0 and mode 1.
        /// </summary>
        [SerializeField] private LevelingData m_minLevelingData = new LevelingData();
        [SerializeField] private LevelingData m_maxLevelingData = new LevelingData();
        /// <summary>
        /// These bounds carry no Min attribute, so the inspector accepts any value for either one.
        /// </summary>
        [SerializeField] private float m_min;
        [SerializeField] private float m_max;

        #endregion

        #region Properties

        public LevelingData MinLevelingData => m_minLevelingData;
        public LevelingData MaxLevelingData => m_maxLevelingData;

        public float Min => m_min;
        public float Max => m_max;

        #endregion

        #region Methods

        /// <summary>
        /// Returns a new RandomDamage; source is ignored.
        /// </summary>
        public override BaseDamage Create(IDamageSource source)
            => new RandomDamage(this);

        #endregion
    }
}
