/*
 * Toggle for one active skill slot. It reads the skill config at its index in the entity's
 * ActiveSkillBufferData, shows the icon and a tooltip, and sends SlotEmpty and Locked states
 * through its UI dispatcher. A right-click on an editable slot clears the buffer entry and
 * broadcasts ACTIVE_SKILLS_CHANGED, which makes every listening slot run UpdateSkill again.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Skills.SkillTree;
using Oblelin.Game.Input;
using Oblelin.Game.UI;
using Unity.Entities;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Oblelin.Game.Character.UI
{
    public class SkillTreeSkillSlotUI : UIToggleView, IPointerRightClickHandler, IUICustomEventProvider
    {
        [SerializeField, Header("Data")]
        private Image m_icon;
        [SerializeField]
        private TooltipElement m_tooltipElement;
        
        private Entity m_target;
        private BaseSkillConfig m_skillConfig;
        private int m_slotIdx;
        private bool m_editable;

        private System.Action<int> m_onSelect;

        /// <summary>
        /// Exposes SlotState as the type of the extra UI event flags this view dispatches.
        /// </summary>
        public System.Type AdditionalEvents => typeof(SlotState);

        public int SlotIdx => m_slotIdx;

        /// <summary>
        /// The tooltip stays off until UpdateSkill finds a skill.
        /// </summary>
        private void OnEnable()
        {
            m_tooltipElement.enabled = false;
        }

        /// <summary>
        /// Only Setup adds the listener back.
        /// </summary>
        private void OnDisable()
        {
            EventBus.WithContext(m_target).RemoveListener(CharacterEvents.ACTIVE_SKILLS_CHANGED, OnSkillEquipped);
        }

        private void OnSkillEquipped()
        {
            UpdateSkill();
        }

        /// <summary>
        /// When the slot index is past the buffer, it returns early without dispatching SlotEmpty
        /// or touching the icon. An empty slot disables the tooltip but keeps the old sprite.
        /// </summary>
        public void UpdateSkill()
        {
            m_skillConfig = null;

            var buffer = ECS.GetDynamicBuffer<ActiveSkillBufferData>(m_target);

            if (m_slotIdx >= buffer.Length) return;

            m_skillConfig = ObjectDatabase.Instance.GetObject<BaseSkillConfig>(buffer[m_slotIdx].ConfigID);

            if (m_skillConfig != null)
            {
                m_icon.sprite = m_skillConfig.Icon;
                m_tooltipElement.enabled = true;
                m_tooltipElement.SetBinder(SetupTooltip);
            }
            else
            {
                m_tooltipElement.enabled = false;
            }

            m_dispatcher.Dispatch((UIEventMask)SlotState.SlotEmpty, m_skillConfig == null);
        }

        public void Setup(Entity entity, int slotIdx, bool editable = true, System.Action<int> onSlotSelected = null)
        {
            // Unsubscribes from the previous target before switching, so a reused slot follows
            // only the new entity.
            EventBus.WithContext(m_target).RemoveListener(CharacterEvents.ACTIVE_SKILLS_CHANGED, OnSkillEquipped);

            m_target = entity;
            EventBus.WithContext(m_target).AddListener(CharacterEvents.ACTIVE_SKILLS_CHANGED, OnSkillEquipped);

            m_slotIdx = slotIdx;
            m_editable = editable;
            m_onSelect = onSlotSelected;

            Toggle.Interactable = m_editable;

            UpdateSkill();
        }

        /// <summary>
        /// Sets Interactable directly, so SetLocked(false) enables even a slot set up as not
        /// editable. Right-clicks still check m_editable.
        /// </summary>
        public void SetLocked(bool isLocked)
        {
            Toggle.Interactable = !isLocked;

            m_dispatcher.Dispatch((UIEventMask)SlotState.Locked, isLocked);

            m_tooltipElement.enabled = m_skillConfig != null && !isLocked;
        }

        public void Uninstall()
        {
            m_tooltipElement.enabled = false;
            
            // Writes the empty id into the entity's buffer in place. The change event is
            // dispatched even when the index is past the buffer.
            var buffer = ECS.GetDynamicBuffer<ActiveSkillBufferData>(m_target);
            if (m_slotIdx < buffer.Length)
                buffer[m_slotIdx] = new ActiveSkillBufferData()
                {
                    ConfigID = ConfigId.Empty
                };
            EventBus.WithContext(m_target).Dispatch(CharacterEvents.ACTIVE_SKILLS_CHANGED);
        }

        private void SetupTooltip(GameObject tooltipObject)
        {
            tooltipObject.ISetup(new SkillTreeNodeTipData(m_target, m_skillConfig));
        }

        /// <summary>
        /// Only turning the toggle on reports a selection.
        /// </summary>
        protected override void OnValueChanged(bool isOn)
        {
            if (isOn)
            {
                m_onSelect?.Invoke(m_slotIdx);
            }
        }

        public void OnPointerRightClick(PointerEventData eventData)
        {
            if (!m_editable) return;

            Uninstall();
        }

        /// <summary>
        /// Single-bit flags cast to UIEventMask for m_dispatcher.
        /// </summary>
        private enum SlotState
        {
            SlotEmpty = 1 << 20,
            Locked = 1 << 21
        }
    }
}
