/*
 * Skill tree list button for one skill node. It shows the skill's name, cooldown, energy cost for
 * active skills, and icon. When the skill sits in the target entity's ActiveSkillBufferData, it
 * also shows the key bound to that slot. It tracks that state by listening to
 * ACTIVE_SKILLS_CHANGED in the entity's event context. Clicks and hovers pass the node config to
 * callbacks given in Setup.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Skills.SkillTree;
using Oblelin.Game.Input;
using TMPro;
using Unity.Entities;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Oblelin.Game.Character.UI
{
    public class SkillItemButton : UIButtonView, IPointerEnterHandler
    {
        [SerializeField, Header("Animation")]
        private Animator m_animator;
        [SerializeField]
        private AnimatorParameter m_available;
        [SerializeField]
        private AnimatorParameter m_unavailable;

        [SerializeField, Header("Data")]
        private Image m_icon;
        [SerializeField]
        private TextMeshProUGUI m_keyCodeTMP;
        [SerializeField]
        private TMP_Text m_name;
        [SerializeField]
        private TMP_Text m_cooldown;
        [SerializeField]
        private TMP_Text m_energy;
        [SerializeField]
        private TMP_Text m_unlockCost;
        [SerializeField]
        private Image m_locked;

        /// <summary>
        /// The entity whose active skills are shown, and the context its listener is registered on.
        /// </summary>
        private Entity m_target;
        private BaseSkillConfig m_skillConfig;

        private SkillNodeConfig m_skillNodeConfig;
        private System.Action<SkillNodeConfig> m_onSkillSelected;
        private System.Action<SkillNodeConfig> m_onHover;

        public bool Equiped { get; private set; }
        public SkillSlot EquipedSlot { get; private set; }

        public void Setup(Entity entity, BaseSkillConfig skillConfig, SkillNodeConfig nodeconfig, System.Action<SkillNodeConfig> onSkillSelected, System.Action<SkillNodeConfig> onHover)
        {
            // Unsubscribes from the previous target before switching, so a reused button stops
            // reacting to the old character. On the first call this is the default Entity.
            EventBus.WithContext(m_target).RemoveListener(CharacterEvents.ACTIVE_SKILLS_CHANGED, OnActiveSkillsChanged);
            m_target = entity;
            EventBus.WithContext(m_target).AddListener(CharacterEvents.ACTIVE_SKILLS_CHANGED, OnActiveSkillsChanged);

            m_skillConfig = skillConfig;
            m_skillNodeConfig = nodeconfig;
            m_onSkillSelected = onSkillSelected;
            m_onHover = onHover;

            // Cleared here; UpdateSkillEquipedIndicator fills it when the skill is equipped.
            m_keyCodeTMP.text = "";

            m_name.text = nodeconfig.name;
            m_cooldown.text = $"{skillConfig.Cooldown}s";

            // Only active skills have an energy cost to show.
            if (skillConfig is BaseActiveSkillConfig skc)
            {
                m_energy.enabled = true;
                m_energy.text = $"EN {skc.Cost}";
            }
            else
            {
                m_energy.enabled = false;
            }
            
            m_icon.sprite = skillConfig.Icon;
            
            m_animator.SetTrigger(m_available);

            UpdateSkillEquipedIndicator();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Only Setup adds the listener, so a button enabled again without a new Setup gets no
            // more updates.
            EventBus.WithContext(m_target).RemoveListener(CharacterEvents.ACTIVE_SKILLS_CHANGED, OnActiveSkillsChanged);
        }
        
        private void OnActiveSkillsChanged()
        {
            // The entity may have been destroyed since the listener was added.
            if(!ECS.Exists(m_target)) return;
            
            UpdateSkillEquipedIndicator();
        }

        /// <summary>
        /// The buffer position is the slot: a match at index 2 becomes SkillSlot index 2, and the
        /// first match wins. When nothing matches, Equiped becomes false but EquipedSlot keeps its
        /// last value, so read it only while Equiped is true.
        /// </summary>
        private void UpdateSkillEquipedIndicator()
        {
            if (ECS.Exists(m_target) && m_skillConfig != null)
            {
                DynamicBuffer<ActiveSkillBufferData> buffer = ECS.GetDynamicBuffer<ActiveSkillBufferData>(m_target);

                for (int i = 0; i < buffer.Length; i++)
                {
                    if (buffer[i].ConfigID != m_skillConfig.Id) continue;

                    m_keyCodeTMP.enabled = true;
                    SetEquippedSlot((SkillSlot)i);

                    Equiped = true;
                    EquipedSlot = (SkillSlot)i;

                    return;
                }
            }

            Equiped = false;
            m_keyCodeTMP.enabled = false;
        }

        /// <summary>
        /// Shows the current display string of the binding, so a rebinding appears on the next
        /// refresh. Slots not listed leave the text as it is.
        /// </summary>
        private void SetEquippedSlot(SkillSlot slot)
        {
            switch (slot)
            {
            case SkillSlot.Skill1:
                m_keyCodeTMP.text = InputManager.OblelinActions.Combat.Skill1.GetBindingDisplayString();
                break;
            case SkillSlot.Skill2:
                m_keyCodeTMP.text = InputManager.OblelinActions.Combat.Skill2.GetBindingDisplayString();
                break;
            case SkillSlot.Skill3:
                m_keyCodeTMP.text = InputManager.OblelinActions.Combat.Skill3.GetBindingDisplayString();
                break;
            case SkillSlot.Skill4:
                m_keyCodeTMP.text = InputManager.OblelinActions.Combat.Skill4.GetBindingDisplayString();
                break;
            }
        }

        /// <summary>
        /// A callback not passed to Setup is skipped.
        /// </summary>
        protected override void OnClicked()
        {
            m_onSkillSelected?.Invoke(m_skillNodeConfig);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            m_onHover?.Invoke(m_skillNodeConfig);
        }
    }
}
