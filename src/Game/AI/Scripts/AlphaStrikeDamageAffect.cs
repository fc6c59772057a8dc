/*
 * A damage affect that gives a bonus only when the damage owner stands farther from the target
 * than a set distance. The bonus value comes from running the default, power-up,
 * attribute-multiplier and attribute-formula steps on a pooled copy of the damage handler, not on
 * the handler being resolved. That value goes to the original handler's critical-chance bonus, and
 * the copy is then pushed back to the pool.
 */
using Oblelin.Game.Character;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;

namespace Game.AI.Scripts
{
    [System.Serializable]
    public class AlphaStrikeDamageAffect : BaseDamageAffect
    {
        [SerializeField] private float m_distance;
        [SerializeField] private AttributeFormula m_attributeFormula;
        [SerializeField] private CharacterAttribute m_characterAttribute;
        [SerializeField] private StatKey m_powerUpBonusStat;

        public override void Affect(DamageHandler damageHandler)
        {            
            MapNullable<BaseCharacterLogic> owner = damageHandler.DamageSource.Owner;
            // Without an owning character there is no position or stats to read, so the affect
            // does nothing.
            if (owner.IsNull())
            {
                return;
            }

            BaseCharacterLogic logic = owner.Value;
            Transform logicTransform = logic.transform;
            // Squared distances are compared to avoid a square root. With m_distance 5, a target 3
            // units away gives 9 <= 25 and returns early, and one exactly 5 units away also
            // returns, so only targets beyond the distance get the bonus.
            float distance = (damageHandler.Damageable.transform.position - logicTransform.position).sqrMagnitude;
            if (distance <= m_distance * m_distance)
            {
                return;
            }

            float powerUpBonus = logic.CombatStats[m_powerUpBonusStat];
            DamageHandler damageHandlerFirst = damageHandler.Copy();
            float addDamage = damageHandlerFirst
                .ApplyDamageDefault()
                .ApplySkillPowerUpBonus(powerUpBonus)
                .ApplyAttributeSkillPowerMultiplier(m_characterAttribute)
                .ApplyAttributeFormula(m_attributeFormula)
                .CalculateAttributeFormula();

            damageHandler.ApplyCriticalChanceBonus(addDamage);
            // The copy goes back to DamageHandlerPool only after its result has been read and
            // applied.
            DamageHandlerPool.DestroyPush(damageHandlerFirst);
        }

        /// <summary>
        /// Only the serialized settings are carried over, so each copy is a separate affect with
        /// the same configuration.
        /// </summary>
        public override BaseDamageAffect GetCopy()=> new AlphaStrikeDamageAffect
        {
            m_distance = m_distance,
            m_attributeFormula = m_attributeFormula,
            m_powerUpBonusStat = m_powerUpBonusStat,
            m_characterAttribute = m_characterAttribute,
        };

    }
}
