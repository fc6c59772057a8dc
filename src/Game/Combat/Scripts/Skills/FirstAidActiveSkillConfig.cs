/*
 * ScriptableObject asset, created from the Skills/Active menu, that holds the heal formula, the
 * sound and the two optional effects for FirstAidActiveSkill.
 */
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = nameof(FirstAidActiveSkillConfig), menuName = "Skills/Active/" + nameof(FirstAidActiveSkillConfig), order = 0)]
    public class FirstAidActiveSkillConfig : BaseActiveSkillConfig
    {
        /// <summary>
        /// Its result is multiplied by the owner's maximum health to get the heal amount.
        /// </summary>
        [SerializeField] private AttributeFormula m_attributeFormula;
        [SerializeField] private AK.Wwise.Event m_healingEvent;
        /// <summary>
        /// Played on the treatment container only when IsValid is true.
        /// </summary>
        [SerializeField] private SelfManagedVfxNullable m_removeDebuffVisualEffect;
        /// <summary>
        /// Played on the owner's transform only when IsValid is true.
        /// </summary>
        [SerializeField] private SelfManagedVfxNullable m_healingVisualEffect;

        public AttributeFormula AttributeFormula => m_attributeFormula;
        public AK.Wwise.Event HealingEvent => m_healingEvent;
        public SelfManagedVfxNullable RemoveDebuffVisualEffect => m_removeDebuffVisualEffect;
        public SelfManagedVfxNullable HealingVisualEffect => m_healingVisualEffect;

        public override BaseSkill Create()
        {
            return new FirstAidActiveSkill(this);
        }
    }
}
