/*
 * Button for one passive skill. Setup shows the icon, fires the available animator trigger and
 * stores two callbacks. A click calls the select callback and pointer entry calls the hover
 * callback, each with the stored skill.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Game.Combat.Scripts.Skills.Base;

namespace Oblelin.Game.Character.UI
{
    public class PassiveSkillItemButton : UIButtonView, IPointerEnterHandler
    {
        [Header("Animation")]
        [SerializeField] private Animator m_animator = null;
        [SerializeField] private AnimatorParameter m_available = null;
        [SerializeField] private AnimatorParameter m_unavailable = null;
        
        [Header("Data")]
        [SerializeField] private Image m_icon = null;
        private BasePassiveSkillConfig m_skill = null;
        private Action<BasePassiveSkillConfig> m_onSelect = null;
        private Action<BasePassiveSkillConfig> m_onHover = null;

        public void Setup(BasePassiveSkillConfig skillConfig, Action<BasePassiveSkillConfig> OnSelect, Action<BasePassiveSkillConfig> onHover)
        {
            m_icon.sprite = skillConfig.Icon;
            // Fired on every Setup, so each bound skill is shown as available.
            m_animator.SetTrigger(m_available);

            m_skill = skillConfig;
            m_onSelect = OnSelect;
            m_onHover = onHover;
        }

        protected override void OnClicked()
        {
            // Null callbacks are skipped by the null-conditional invoke.
            m_onSelect?.Invoke(m_skill);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            m_onHover?.Invoke(m_skill);
        }
    }
}
