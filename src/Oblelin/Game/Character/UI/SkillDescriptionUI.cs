/*
 * Fills a skill description panel from a skill config and a character, or hides the panel when
 * either is missing. The description is localized against the character's attributes. Callers can
 * replace the name or the description by passing non-empty strings.
 */
using Oblelin.Engine.UI;
using Unity.Entities;
using UnityEngine;
using Oblelin.Engine.GeneralECS.Common;
using Game.Combat.Scripts.Skills.Base;
using UnityEngine.UI;
using TMPro;

namespace Oblelin.Game.Character.UI
{
    public class SkillDescriptionUI : UIWidget
    {
        [SerializeField] private Image m_locked = null;
        [SerializeField] private TMP_Text m_spRequired = null;
        [SerializeField] private TMP_Text m_name = null;
        [SerializeField] private TMP_Text m_specializationRequirements = null;
        [SerializeField] private TMP_Text m_levelRequirement = null;
        [SerializeField] private TMP_Text m_description = null;


        public void Setup(Entity? characterEntity, BaseSkillConfig skillConfig, string name = "", string extraInfo = "")
        {
            if (skillConfig == null || !characterEntity.HasValue)
            {
                Hide();
                return;
            }

            m_locked.enabled = false;

            // An SP cost exists only for active skills; every other skill type hides the field.
            if (skillConfig is BaseActiveSkillConfig activeSkill)
            {
                m_spRequired.enabled = true;
                m_spRequired.text = $"SP: {activeSkill.Cost}";
            }
            else
            {
                m_spRequired.enabled = false;
            }

            m_name.text = skillConfig.Name;
            // The character's attributes are read so that the localized description can reflect
            // them.
            var characterAttributes = ECS.Get<CharacterAttributesComponent>(characterEntity.Value);
            m_description.text = skillConfig.GetLocalizedDescription(characterAttributes);
            
            // The overrides are applied after the config texts, so a non-empty name or extraInfo
            // replaces them.
            if(name != "")
            {
                m_name.text = name;
            }
            if(extraInfo != "")
            {
                m_description.text = extraInfo;
            }

            // The requirement fields are hidden on every call.
            m_specializationRequirements.enabled = false;
            m_levelRequirement.enabled = false;

            Show();
        }
    }
}
