/*
 * Shows one attribute's committed value and, while points are pending, its before and after values
 * for a given character entity. It redraws the committed value and tooltip on the entity's
 * attribute-modified, level-changed and temporary-change-removed events. It reacts to the
 * temporary-change event by attribute alone. Each redraw raises a custom ValueChanged UI state,
 * set only while the previewed value differs from the committed one.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Character;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class SkillTreeAttributeButton : DataReceiver<SkillTreeAttributeButton.AttributeParameters>, IUICustomEventProvider
    {
        private enum AdditionalUIState
        {
            /// <summary>
            /// A custom UI state bit exposed through AdditionalEvents so the dispatcher can style
            /// the button while a change is pending.
            /// </summary>
            ValueChanged = 1 << 19, // 524288
        }
        [SerializeField] private UIEventDispatcher  m_dispatcher;
        [SerializeField] private CharacterAttributeView m_characterAttributeView;
        [SerializeField] private TextTarget m_currentValue;
        [SerializeField] private TextTarget m_beforeValue;
        [SerializeField] private TextTarget m_afterValue;
        [SerializeField] private TooltipElement m_tooltip;

        public System.Type AdditionalEvents => typeof(AdditionalUIState);
        public UIEventDispatcher LinkedDispatcher => m_dispatcher;
        
        protected override void OnDataSet(AttributeParameters data)
        {
            EventBus.AddListener<AttributePointChangeData>(CharacterEvents.ATTRIBUTES_POINTS_TEMPORARY_CHANGED, TempUpdateAP);
            // The temporary-change listener above is registered without an entity context, so
            // TempUpdateAP filters only by attribute.
            EventBus.WithContext(Data.CharacterEntity).AddListener(CharacterEvents.ATTRIBUTES_POINTS_TEMPORARY_CHANGE_REMOVED, RefreshCurrentAP);
            EventBus.WithContext(Data.CharacterEntity).AddListener(CharacterEvents.ATTRIBUTES_MODIFIED, RefreshCurrentAP);
            EventBus.WithContext(Data.CharacterEntity).AddListener(CharacterEvents.LEVEL_CHANGED, RefreshCurrentAP);
            
            CharacterAttributeView.Parameters viewParams = new CharacterAttributeView.Parameters()
            {
                Attribute = Data.Attribute,
            };
            
            m_characterAttributeView.Setup(viewParams);
            RefreshCurrentAP();
            m_dispatcher.SetState(Data.Attribute, true);
        }

        protected override void OnDataRelease(AttributeParameters data)
        {
            EventBus.RemoveListener<AttributePointChangeData>(CharacterEvents.ATTRIBUTES_POINTS_TEMPORARY_CHANGED, TempUpdateAP);
            EventBus.WithContext(Data.CharacterEntity).RemoveListener(CharacterEvents.ATTRIBUTES_POINTS_TEMPORARY_CHANGE_REMOVED, RefreshCurrentAP);
            EventBus.WithContext(Data.CharacterEntity).RemoveListener(CharacterEvents.ATTRIBUTES_MODIFIED, RefreshCurrentAP);
            EventBus.WithContext(Data.CharacterEntity).RemoveListener(CharacterEvents.LEVEL_CHANGED, RefreshCurrentAP);
        }

        /// <summary>
        /// Reads the committed value from the entity, rebinds the tooltip with attribute UI data
        /// fetched now, and clears the ValueChanged state.
        /// </summary>
        private void RefreshCurrentAP()
        {
            CharacterAttributesComponent cAttrComp = ECS.Get<CharacterAttributesComponent>(Data.CharacterEntity);
            int newValue = (int)cAttrComp.Get(Data.Attribute);
            m_currentValue.Set(newValue);
            if (m_tooltip != null)
            {
                CharacterAttributeUIData attUIData =
                    CharacterAttributeDataHelper.GetAttributeUIData(Data.CharacterEntity, Data.Attribute);
                // The binder captures attUIData as fetched at this refresh, so the tooltip shows
                // data from the last refresh.
                m_tooltip.SetBinder(go =>
                {
                   go.ISetup(attUIData);
                });
            }
            
            m_dispatcher.Dispatch((UIEventMask)AdditionalUIState.ValueChanged, false);
        }

        private void TempUpdateAP(AttributePointChangeData attributePointChangeData)
        {
            if (attributePointChangeData.Attribute != Data.Attribute)
            {
                return;
            }

            CharacterAttributesComponent cAttrComp = ECS.Get<CharacterAttributesComponent>(Data.CharacterEntity);
            int oldValue = (int)cAttrComp.Get(Data.Attribute);
            // ChangedValue is taken as the total pending for the attribute, so after is committed
            // plus that total.
            int newValue = oldValue + attributePointChangeData.ChangedValue;
            
            m_beforeValue.Set(oldValue);
            m_afterValue.Set(newValue);
            
            // ValueChanged is only set when the preview differs, so a zero change clears the
            // highlight.
            m_dispatcher.Dispatch((UIEventMask)AdditionalUIState.ValueChanged, oldValue != newValue);
        }

        public struct AttributeParameters
        {
            public CharacterAttribute Attribute;
            public Entity             CharacterEntity;

            public AttributeParameters(CharacterAttribute attribute, Entity characterEntity)
            {
                Attribute = attribute;
                CharacterEntity = characterEntity;
            }
        }
    }
}
