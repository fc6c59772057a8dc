/*
 * ScriptableObject asset, created from the Skills/Active menu, that bundles the sound, the model,
 * the bullet settings, the damage dealer, the node graph and the raycast mask for the grenade
 * bullet active skill, and builds that skill through Create.
 */
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = nameof(GrenadeBulletActiveSkillConfig), menuName = "Skills/Active/" + nameof(GrenadeBulletActiveSkillConfig), order = 0)]
    public class GrenadeBulletActiveSkillConfig : BaseActiveSkillConfig
    {
        [SerializeField] private AK.Wwise.Event m_throwEvent;
        [SerializeField] private GameObject m_model;
        /// <summary>
        /// Settings for the projectile type from the Projectiles namespace.
        /// </summary>
        [SerializeField] private GrenadeBulletConfig m_grenadeBulletConfig;
        [SerializeField] private BaseDamageDealerConfig m_damageDealerConfig;
        /// <summary>
        /// Graph config that the skill can run through an NProcessor, as the other graph-driven
        /// skills do.
        /// </summary>
        [SerializeField] private Engine.NGraph.Runtime.NGraphConfig m_graphConfig;
        /// <summary>
        /// Limits which layers the skill's raycasts test against.
        /// </summary>
        [SerializeField] private LayerMask m_raycastLayerMask;

        public AK.Wwise.Event ThrowEvent => m_throwEvent;
        public GameObject Model => m_model;
        public GrenadeBulletConfig GrenadeBulletConfig => m_grenadeBulletConfig;
        public BaseDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;
        public Engine.NGraph.Runtime.NGraphConfig GraphConfig => m_graphConfig;
        public LayerMask RaycastLayerMask => m_raycastLayerMask;
        
        /// <summary>
        /// Each call returns a new skill instance that shares this config.
        /// </summary>
        public override BaseSkill Create()
        {
            return new GrenadeBulletActiveSkill(this);
        }
    }
}
