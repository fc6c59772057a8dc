/*
 * Extends the sticky grenade config so that each damage dealer it creates is, by a chance roll,
 * either a secondary dealer or the inherited one. The chance comes from an attribute formula
 * evaluated for the given owner; when the roll succeeds the secondary dealer is built, otherwise
 * the base DamageDealerConfig is used.
 */
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using Oblelin.Engine.General.Runtime.BitMasks;
using Game.AI.Scripts;
using Game.Combat.Scripts.Skills.Base;
using General.DataStructures;
using JacksonDunstan.NativeCollections;
using UnityEngine;
using Game.General.Scripts;
using Game.General.Scripts.Player.Base;
using Game.General.Scripts.RandomUtils;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = "FlashbangActiveSkillConfig", menuName = "Skills/Active/FlashbangActiveSkillConfig")]
    public class FlashbangActiveSkillConfig : StickyGrenadeActiveSkillConfig
    {
        [SerializeField]
        private BaseDamageDealerConfig m_secondaryDamageDealerConfig;
        
        [SerializeField]
        private AttributeFormula m_attributeFormula;

        public override BaseDamageDealer CreateDamageDealer(GameObject gameObject, MapNullable<BaseCharacterLogic> owner)
        {
            // The chance is recalculated on every call, so each created dealer rolls on its own
            // against the owner's current attributes.
            if (RandomExecuteUtils.ShouldExecute(SkillUtils.Calculate(this, owner, m_attributeFormula)))
            {
                return m_secondaryDamageDealerConfig.Create(gameObject);
            }

            // No chance to execute flash bang
            return DamageDealerConfig.Create(gameObject);
        }
    }
}
