/*
 * Stores the grenade passive's settings as a Unity asset and creates the skill that reads them.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources.Explosive;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = nameof(BombsAwayPassiveSkillConfig), 
        menuName = "Skills/Passive/" + nameof(BombsAwayPassiveSkillConfig), 
        order = 0)]
    public class BombsAwayPassiveSkillConfig : BasePassiveSkillConfig
    {
        [SerializeField] private GrenadeConfig m_grenadeConfig;
        [SerializeField] private BaseDamageDealerConfig m_damageDealerConfig;
        /// <summary>
        /// These masks are used only to find the grenade's target. The grenade itself is given the
        /// skill's own masks.
        /// </summary>
        [SerializeField] private LayerMask m_skillLayers;
        [SerializeField] private TargetBitMask m_skillTargetMask;
        /// <summary>
        /// The defaults give a full circle of one unit around the owner.
        /// </summary>
        [SerializeField, Min(0f)] private float m_searchRadius = 1f;
        [SerializeField, Range(0f, 360f)] private float m_searchAngle = 360f;
        /// <summary>
        /// Passed to RandomExecuteUtils.ShouldExecute on each critical hit. The inspector enforces
        /// only the lower bound of zero.
        /// </summary>
        [SerializeField, Min(0f)] private float m_chance;

        public GrenadeConfig GrenadeConfig => m_grenadeConfig;
        public BaseDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;
        public LayerMask SkillLayers => m_skillLayers;
        public TargetBitMask SkillTargetMask => m_skillTargetMask;
        public float SearchRadius => m_searchRadius;
        public float SearchAngle => m_searchAngle;
        public float Chance => m_chance;
        
        public override BaseSkill Create()
        {
            return new BombsAwayPassiveSkill(this);
        }
    }
}
