/*
 * Asset holding the HyperCube passive skill's settings: the damage affect template, the dealer
 * config used when the affect fires, and the layer and target masks. Create builds a new skill
 * instance bound to this asset.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Game.AI;
using Game.AI.Scripts;
using Game.Combat.Missions;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = nameof(HyperCubeArtifactPassiveSkillConfig), menuName = "Skills/Passive/HyperCubeArtifactPassiveSkillConfig", order = 0)]
    
    public class HyperCubeArtifactPassiveSkillConfig : BasePassiveSkillConfig
    {
        /// <summary>
        /// SerializeReference stores the affect by reference so a subclass instance can be
        /// assigned; skills copy it in Init rather than using it directly.
        /// </summary>
        [SerializeReference] private HyperCubeArtifactDamageAffect m_affect;
        [SerializeField] private BaseDamageDealerConfig m_damageDealerConfig;
        [SerializeField] private LayerMask m_skillLayers;
        [SerializeField] private TargetBitMask m_skillTargetMask = default;

        public HyperCubeArtifactDamageAffect Affect => m_affect;
        public BaseDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;
        public LayerMask SkillLayers => m_skillLayers;
        public TargetBitMask SkillTargetMask => m_skillTargetMask;

        public override BaseSkill Create()
        {
            return new HyperCubeArtifactPassiveSkill(this);
        }
    }
}
