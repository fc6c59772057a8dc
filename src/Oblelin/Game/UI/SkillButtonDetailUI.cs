/*
 * Fills a skill tooltip from SkillTreeNodeTipData. It shows the name and a description localized
 * with the entity's character attributes, read through ECS. It also shows an optional cooldown and
 * an optional energy cost, and the group holding both is active only when at least one applies.
 */
using Oblelin.Engine.UI;
using Game.Combat.Scripts.Skills.Base;
using TMPro;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class SkillButtonDetailUI : UIWidget, ISetupable<SkillTreeNodeTipData>
    {
        [Header("Data")]
        [SerializeField] TMP_Text m_name;
        [SerializeField] TMP_Text m_description;

        [SerializeField] GameObject m_cooldownEnergyGroup;
        [SerializeField] Option<TextTarget> m_cooldown;
        [SerializeField] Option<TextTarget> m_energy;

        private Unity.Entities.Entity m_target;
        private BaseSkillConfig m_skillConfig;

        public void Setup(SkillTreeNodeTipData tipData)
        {
            m_target = tipData.RelatedEntity;
            m_skillConfig = tipData.RelatedSkillConfig;

            m_name.text = m_skillConfig.Name;
            var attribs = Engine.GeneralECS.Common.ECS.Get<Character.CharacterAttributesComponent>(m_target);
            m_description.text  = m_skillConfig.GetLocalizedDescription(attribs);

            // The cooldown option gets state true only for a positive cooldown; Set runs on the
            // result either way.
            var cooldownTarget = m_cooldown.WithState(m_skillConfig.Cooldown > 0);
            cooldownTarget.Set(m_skillConfig.Cooldown);

            bool isActiveSkill = m_skillConfig is BaseActiveSkillConfig;
            var energyTarget = m_energy.WithState(isActiveSkill);
            // Non-active configs set 0, since Cost is read only from BaseActiveSkillConfig.
            energyTarget.Set(isActiveSkill ? ((BaseActiveSkillConfig)m_skillConfig).Cost : 0);

            m_cooldownEnergyGroup.SetActive(m_skillConfig.Cooldown > 0 || isActiveSkill);
        }
    }
}
