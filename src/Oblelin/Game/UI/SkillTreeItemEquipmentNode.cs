/*
 * Shows one skill in an equipment picker. When data arrives it sets the icon, binds a tooltip
 * without the control tip, and dispatches Equipped if SkillTreeHandler reports an equipped slot. A
 * pointer click forwards the node to OnSkillConfirmed subscribers.
 */
using System;
using Oblelin.Engine.UI;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Skills.SkillTree;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class SkillTreeItemEquipmentNode : DataReceiver<CharacterSkillPack>, IUICustomEventProvider, IPointerClickHandler
    {
        public Type AdditionalEvents => typeof(AdditionalUIState);
            
        [SerializeField] private UIEventDispatcher m_dispatcher;
        [SerializeField] private EquippedIconUI m_equippedIconUI;
        [SerializeField] private Image m_icon;
        [SerializeField] private TooltipElement m_tooltipElement;

        public UIEventDispatcher LinkedDispatcher => m_dispatcher;
        
        #region Unity Events
        /// <summary>
        /// Raised on every click with the current node; no learned or equipped check is made before
        /// raising it.
        /// </summary>
        public event Action<SkillNodeConfig> OnSkillConfirmed;

        private void SetupTooltip(GameObject tooltipObject)
        {
            tooltipObject.ISetup(new SkillTreeNodeTipData(Data.CharacterEntity, Data.SkillNode.SkillConfig, Data.SkillNode, false));
        }
        
        public void OnPointerClick(PointerEventData eventData)
        {
            OnSkillConfirmed?.Invoke(Data.SkillNode);
        }

        protected override void OnDataSet(CharacterSkillPack data)
        {
            BaseSkillConfig skillConfig = data.SkillNode.SkillConfig;
            m_icon.sprite = skillConfig.Icon;
            
            m_tooltipElement.enabled = true;
            m_tooltipElement.SetBinder(SetupTooltip);
            
            m_equippedIconUI.SetStates(true, false);
            
            var isEquippedEnum = SkillTreeHandler.GetEquippedSlot(data.CharacterEntity, data.SkillNode);
            // Any slot index of 0 or more counts as equipped, including slot 0; a negative result
            // clears the flag.
            m_dispatcher.Dispatch((UIEventMask)AdditionalUIState.Equipped, isEquippedEnum >= 0);
        }

        protected override void OnDataRelease(CharacterSkillPack data)
        {
        }
        #endregion

        private enum AdditionalUIState
        {
            /// <summary>
            /// Exposed through AdditionalEvents and cast to UIEventMask when dispatched.
            /// </summary>
            Equipped = 1 << 20,
        }
    }
}
