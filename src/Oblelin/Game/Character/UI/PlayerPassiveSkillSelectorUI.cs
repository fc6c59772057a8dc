/*
 * Lists every passive skill config from the object database as buttons. Hovering a button shows
 * that skill's description for the character given to Setup.
 */
using UnityEngine;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Engine.Database;
using Unity.Entities;
using Oblelin.Engine.GeneralECS.Common;
using Game.Combat.Scripts.Skills.Base;

namespace Oblelin.Game.Character.UI
{
    public class PlayerPassiveSkillSelectorUI : MonoBehaviour
    {
        [SerializeField] private ListView m_skillList = null;
        [SerializeField] private PassiveSkillItemButton m_skillItemPrefab = null;
        [SerializeField] private SkillDescriptionUI m_descriptionUI = null;
        private Entity m_characterEntity;
        
        private void OnEnable()
        {
            // A null skill makes the description panel hide, so it starts empty on every enable.
            m_descriptionUI.Setup(null, null);
        }

        public void Setup(Entity characterEntity)
        {
            m_characterEntity = characterEntity;

            var skills = ObjectDatabase.Instance.GetObjectsList<BasePassiveSkillConfig>();

            // Cleared first so repeated Setup calls do not stack duplicate buttons.
            m_skillList.Clear();
            foreach (var skill in skills)
            {
                var skillButton = m_skillList.Add<PassiveSkillItemButton>(m_skillItemPrefab);
                skillButton.Setup(skill, OnSelectSkill, OnHoverSkill);
            }
        }

        private void OnSelectSkill(BasePassiveSkillConfig skillConfig)
        {

        }

        private void OnHoverSkill(BasePassiveSkillConfig skillConfig)
        {
            // Uses the entity stored by the last Setup call.
            m_descriptionUI.Setup(m_characterEntity, skillConfig);
        }
    }
}
