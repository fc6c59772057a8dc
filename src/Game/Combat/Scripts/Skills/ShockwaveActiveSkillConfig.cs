/*
 * Asset holding the shockwave skill's bullet config, damage dealer, graph and raycast mask,
 * read-only through properties; Create builds a new ShockwaveActiveSkill tied to this asset.
 */
using Engine.NGraph.Runtime;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = nameof(ShockwaveActiveSkillConfig), menuName = "Skills/Active/" + nameof(ShockwaveActiveSkillConfig), order = 0)]
    public class ShockwaveActiveSkillConfig : BaseActiveSkillConfig
    {
        [SerializeField] private ShockwaveBulletConfig m_shockwaveBulletConfig;
        [SerializeField] private BaseDamageDealerConfig m_damageDealerConfig;
        [SerializeField] private NGraphConfig m_graphConfig;
        /// <summary>
        /// Layers that Shoot raycasts against to find the aimed point.
        /// </summary>
        [SerializeField] private LayerMask m_raycastLayerMask;

        public ShockwaveBulletConfig ShockwaveBulletConfig => m_shockwaveBulletConfig;
        public BaseDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;
        /// <summary>
        /// The skill's processor starts at this graph's entry node.
        /// </summary>
        public NGraphConfig GraphConfig => m_graphConfig;
        public LayerMask RaycastLayerMask => m_raycastLayerMask;

        public override BaseSkill Create()
        {
            return new ShockwaveActiveSkill(this);
        }
    }
}
