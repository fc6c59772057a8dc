/*
 * ScriptableObject asset, created from the Skills/Passive menu, that holds the graph, the model
 * prefab, the collision mask, the heal formula, the effects and the sounds used by
 * BandaidStashPassiveSkill and its dropped models.
 */
using Oblelin.Engine.General.Runtime;
using Engine.NGraph.Runtime;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = nameof(BandaidStashPassiveSkillConfig), menuName = "Skills/Passive/" + nameof(BandaidStashPassiveSkillConfig), order = 0)]
    public class BandaidStashPassiveSkillConfig : BasePassiveSkillConfig
    {
        /// <summary>
        /// Its EntryNode and the config itself are passed to the processor's Init.
        /// </summary>
        [SerializeField] private NGraphConfig m_graphConfig;
        /// <summary>
        /// Assigned to each dropped model's LayerMask.
        /// </summary>
        [SerializeField] private LayerMask m_colliderLayerMask;
        /// <summary>
        /// Not read by the skill itself; each dropped model receives the whole config.
        /// </summary>
        [SerializeField] private AttributeFormula m_healMultiplier;
        /// <summary>
        /// The prefab also serves as the key for the behaviour pool that supplies the models.
        /// </summary>
        [SerializeField] private BandaidModel m_model;
        [SerializeField] private SelfManagedVfxNullable m_healVfx;
        /// <summary>
        /// Posted on each model's GameObject when the model is placed.
        /// </summary>
        [SerializeField] private AK.Wwise.Event m_bandaidDropEvent;
        [SerializeField] private AK.Wwise.Event m_healEvent;
        
        public NGraphConfig GraphConfig => m_graphConfig;
        public LayerMask ColliderLayerMask => m_colliderLayerMask;
        public AttributeFormula HealMultiplier => m_healMultiplier;
        public BandaidModel Model => m_model;
        public SelfManagedVfxNullable HealVfx => m_healVfx;
        public AK.Wwise.Event BandaidDropEvent => m_bandaidDropEvent;
        public AK.Wwise.Event HealEvent => m_healEvent;

        public override BaseSkill Create()
        {
            return new BandaidStashPassiveSkill(this);
        }
    }
}
