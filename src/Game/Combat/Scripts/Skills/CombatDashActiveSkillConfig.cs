/*
 * Asset for the combat dash. It names the graph that drives the skill, the optional shadow,
 * explosion and heal effects with their audio events, the dash distance, the aim raycast layers,
 * an optional damage dealer, the heal formula and the shadow offset. Create builds a
 * CombatDashActiveSkill bound to this asset.
 */
using Engine.NGraph.Runtime;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = "CombatDashActiveSkillConfig", menuName = "Skills/Active/CombatDashActiveSkillConfig")]
    public class CombatDashActiveSkillConfig : BaseActiveSkillConfig
    {
            #region INSPECTOR

        [SerializeField]
        private NGraphConfig m_graphConfig = default;
        
        [SerializeField]
        private SelfManagedVfxNullable m_shadowEffect = default;

        [SerializeField]
        private SelfManagedVfxNullable m_explosionEffect = default;
        
        [SerializeField]
        private SelfManagedVfxNullable m_healVfx = default;
        
        [SerializeField]
        private AK.Wwise.Event m_dashEvent = default;

        [SerializeField]
        private AK.Wwise.Event m_explosionEvent = default;

        [SerializeField]
        private AK.Wwise.Event m_healEvent = default;
        
        /// <summary>
        /// World units moved by DashWithMovement. Dash only computes a direction and does not use
        /// it.
        /// </summary>
        [SerializeField]
        private float m_distance = 7.5f;

        [SerializeField]
        private LayerMask m_targetLayers = default;

        /// <summary>
        /// Leaving this empty makes Explode skip both damage and the explosion effect.
        /// </summary>
        [SerializeField] 
        private ObjectNullable<BaseDamageDealerConfig> m_dealerConfig = default;
        
        /// <summary>
        /// Evaluates to a fraction of max health. When it is null, Heal only resizes the shadow.
        /// </summary>
        [SerializeField]
        private AttributeFormula m_healAttributeFormula;
        
        /// <summary>
        /// Once travel exceeds the offset, the shadow length is the larger of travel minus offset
        /// and the offset itself. Otherwise it is the full travel, so with an offset of 2, a 5-unit
        /// dash shows 3.
        /// </summary>
        [SerializeField]
        private float m_shadowOffset;
        
        #endregion

        public SelfManagedVfxNullable ShadowEffect => m_shadowEffect;
        public SelfManagedVfxNullable ExplosionEffect => m_explosionEffect;
        
        public SelfManagedVfxNullable HealVfx => m_healVfx;
        public AK.Wwise.Event DashEvent => m_dashEvent;
        public AK.Wwise.Event ExplosionEvent => m_explosionEvent;
        public AK.Wwise.Event HealEvent => m_healEvent;
        public LayerMask TargetLayers => m_targetLayers;
        public ObjectNullable<BaseDamageDealerConfig> DealerConfig => m_dealerConfig;
        public float Distance => m_distance;
        public float ShadowOffset => m_shadowOffset;
        public NGraphConfig GraphConfig => m_graphConfig;
        public AttributeFormula HealAttributeFormula => m_healAttributeFormula;
        
        public override BaseSkill Create()
        {
            return new CombatDashActiveSkill(this);
        }
    }
}
