/*
 * Designer-edited asset that holds a float chance, a float radius, a layer mask and a damage
 * dealer config, each behind a read-only property. Create builds a BurnThemAllPassiveSkill from
 * this asset.
 */
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = "BurnThemAllPassiveSkillConfig", menuName = "Skills/Passive/BurnThemAllPassiveSkillConfig")]
    public class BurnThemAllPassiveSkillConfig : BasePassiveSkillConfig
    {
        public float SpreadChance => m_spreadChance;

        public float Radius => m_radius;

        public LayerMask LayerMask => m_layerMask;

        public BaseDamageDealerConfig BurnThemAllDamageDealerConfig => m_burnThemAllDamageDealerConfig;

        [SerializeField] private float m_spreadChance;
        [SerializeField] private float m_radius;
        [SerializeField] private LayerMask m_layerMask;
        [SerializeField] private BaseDamageDealerConfig m_burnThemAllDamageDealerConfig;

        /// <summary>
        /// Each call passes this same asset to a new skill, so every skill built from one asset
        /// reads the same values.
        /// </summary>
        public override BaseSkill Create() => new BurnThemAllPassiveSkill(this);
    }
}
