/*
 * Shows the cloning facility's current and maximum charge counts and dispatches a custom UI state
 * telling whether any charge is available. On enable it looks up the cloning system and config,
 * refreshes the texts once, binds the tooltip to the charge item's name and description, and
 * subscribes to the charge event. On disable it unsubscribes. Every later refresh comes from that
 * event.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Events;
using UnityEngine;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using System;

namespace Oblelin.Game.UI
{
    /// <summary>
    /// AdditionalUIState is exposed through AdditionalEvents as this provider's extra event type,
    /// and its HasVessel value is cast to UIEventMask when it is dispatched.
    /// </summary>
    public class CloneVesselChargeWidget : UIWidget, IUICustomEventProvider
    {
        /// <summary>
        /// 一些额外的UI状态
        /// </summary>
        private enum AdditionalUIState
        {
            HasVessel=2097152,
        }
        private static  readonly Type _additionalEvents = typeof(AdditionalUIState);
        public Type AdditionalEvents => _additionalEvents;
        
        
        [SerializeField]
        private TextTarget m_currentCharges;
        [SerializeField]
        private TextTarget m_maxCharges;

        [SerializeField]
        private TooltipElement m_tooltipElement;

        private global::Game.General.Scripts.Building.CloningFacility.CloningFacilitySystem m_cloningFacilitySystem;
        private global::Game.General.Scripts.Building.CloningFacility.CloningFacilityConfig m_cloningFacilityConfig;

        private void RefreshCloningChargeText()
        {
            //如果当前克隆机没有开启，则不更新UI
            if (!m_cloningFacilitySystem.Enabled) return;
            
            m_currentCharges.Set(m_cloningFacilitySystem.GetCurrentCloningCharges());
            m_maxCharges.Set(m_cloningFacilitySystem.GetMaxCloningCharges());
            // HasVessel takes the bool from HasCloningCharges and is dispatched after both counts
            // are written.
            m_dispatcher.Dispatch((UIEventMask)AdditionalUIState.HasVessel, m_cloningFacilitySystem.HasCloningCharges());
        }

        /// <summary>
        /// The event's int argument is ignored, and both counts are re-read from the system on each
        /// call.
        /// </summary>
        private void OnCloningChargeChanged(int number)
        {
            RefreshCloningChargeText();
        }

        private void OnEnable() 
        {
            m_cloningFacilitySystem = ECS.GetExistingSystem<global::Game.General.Scripts.Building.CloningFacility.CloningFacilitySystem>();
            m_cloningFacilityConfig = GameConfiguration.Instance.CloningFacilityConfig;
            
            
            RefreshCloningChargeText();
            // The binder reads m_cloningFacilityConfig only when it is invoked, and passes the
            // name and description as one tuple to ISetup.
            m_tooltipElement.SetBinder(go =>
            {
                go.ISetup((m_cloningFacilityConfig.ChargeItemName, m_cloningFacilityConfig.ChargeItemDescription));
            });
            
            // This listener is added after the first refresh and matched by RemoveListener in
            // OnDisable, so a disabled widget takes no updates.
            EventBus.AddListener<int>(global::Game.General.Scripts.Building.CloningFacility.CloningEvents.ON_CLONING_CHARGED, OnCloningChargeChanged);
        }
        
        private void OnDisable() 
        {
            EventBus.RemoveListener<int>(global::Game.General.Scripts.Building.CloningFacility.CloningEvents.ON_CLONING_CHARGED, OnCloningChargeChanged);
        }
    }
}
