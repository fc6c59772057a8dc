/*
 * A skill bar button bound to one skill slot. Setup stores the entity, skill, config, player
 * input, slot index and energy source, sets every icon and enables the tooltip; SetEmpty marks the
 * slot as having no skill. Each frame it dispatches the Empty, Cooldown and NoEnergy states and a
 * cooldown fill, and fires ReadyTrigger when a cooldown ends. A click, or the bound input action
 * firing, sets the player input's SkillN flag for slots 0 to 3.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Input;
using Game.Combat.Scripts.Skills.Base;
using Game.General.Scripts.Player;
using Unity.Entities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    [SelectionBase]
    public class SkillButtonUI : UIButtonView, IUICustomEventProvider
    {
        private Entity                      m_entity;
        private BaseSkill                   m_skill;
        private BaseSkillConfig             m_config;
        private PlayerInputLogic            m_input;
        private int                         m_index;
        private EnergyLimiterLogic          m_energy;
        /// <summary>
        /// Starts true, so a button never set up shows as empty and ignores clicks.
        /// </summary>
        private bool m_noSkill = true;
        public System.Type                  AdditionalEvents => typeof(State);
        
        [SerializeField] OblelinInputBindingReference m_skillBinding;

        [SerializeField] FloatBehaviour.DispatchList m_cooldownViews;
        [SerializeField] Image[]                     m_icons;

        [SerializeField] TooltipElement              m_tooltipElement;
                
        public void Setup(Entity entity, BaseSkill skill, BaseSkillConfig config, PlayerInputLogic playerInputLogic, int skillIndex, EnergyLimiterLogic energy)
        {
            m_noSkill = false;
            m_entity = entity;
            m_skill = skill;
            m_config = config;
            m_input = playerInputLogic;
            m_index = skillIndex;
            m_energy = energy;
            foreach (var image in m_icons)
            {
                image.sprite = config.Icon;
            }

            m_tooltipElement.enabled = true;
            // SetupTooltip is handed over as the callback that fills the tooltip object.
            m_tooltipElement.SetBinder(SetupTooltip);

            UpdateState(true);
        }

        public void SetEmpty()
        {
            m_noSkill = true;
            m_tooltipElement.enabled = false;
            UpdateState(true);
        }

        void SetupTooltip(GameObject tooltipObject)
        {
            // Uses the entity and config stored by the latest Setup, so the tooltip matches the
            // skill now in the slot.
            tooltipObject.ISetup(new SkillTreeNodeTipData(
                m_entity,
                m_config,
                null,
                true
            ));
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            if (m_skillBinding.TryGet(out var binding))
            {
                binding.Action.performed += OnInputClicked;
            }
        }
        
        protected override void OnDisable()
        {
            if (m_skillBinding.TryGet(out var binding))
            {
                binding.Action.performed -= OnInputClicked;
            }
        }

        void UpdateState(bool instant)
        {
            if (!m_noSkill)
            {
                m_dispatcher.Dispatch(State.Empty, false, instant);
                
                // ReadyTrigger fires only when Cooldown is still active from the last dispatch and
                // the skill has just left cooldown. This must run before Cooldown is dispatched
                // again below, or that change could not be detected.
                if (!m_skill.IsCooldown && m_dispatcher.State.IsActive(State.Cooldown) && !instant)
                {
                    m_dispatcher.Trigger(State.ReadyTrigger);
                }
                
                m_dispatcher.Dispatch(State.Cooldown, m_skill.IsCooldown, instant);
                // For example, 20 energy against a cost of 25 turns NoEnergy on.
                m_dispatcher.Dispatch(State.NoEnergy, m_energy.Value < m_skill.EnergyCost, instant);
                return;
            }

            // An empty slot turns Empty on and clears the cooldown and energy states.
            m_dispatcher.Dispatch(State.Empty, true ,false);
            m_dispatcher.Dispatch(State.NoEnergy, false,false);
            m_dispatcher.Dispatch(State.Cooldown, false ,false);
        }

        void OnInputClicked(InputAction.CallbackContext obj)
        {
            // Routes the key press through the button, so input and pointer clicks both end in
            // OnClicked.
            Button.SimulatePress();
        }

        void Update()
        {
            if (m_noSkill)
            {
                m_cooldownViews.Dispatch(0, false);
                return;
            }

            UpdateState(false);

            // While on cooldown the fill is Cooldown / MaxCooldown, e.g. 2 of 8 gives 0.25;
            // otherwise it is 0.
            float cooldownFill = m_skill.IsCooldown ? m_skill.Cooldown / m_skill.MaxCooldown : 0;
            m_cooldownViews.Dispatch(cooldownFill, false);
        }

        protected override void OnClicked()
        {
            if (m_noSkill)
            {
                return;
            }
            
            // Indexes outside 0 to 3 set no flag.
            switch (m_index)
            {
                case 0:
                    m_input.Skill1 = true;
                    break;
                case 1:
                    m_input.Skill2 = true;
                    break;
                case 2:
                    m_input.Skill3 = true;
                    break;
                case 3:
                    m_input.Skill4 = true;
                    break;
            }
        }
        

        enum State
        {
            /// <summary>
            /// Bit flags starting at bit 20.
            /// </summary>
            Cooldown      = 1 << 20,
            NoEnergy      = 1 << 21,
            Empty         = 1 << 22,
            ReadyTrigger  = 1 << 23,
        }
    }
}
