/*
 * Runs one threshold node on an attribute track. The node compares the character's attribute
 * value, alone and with unspent AP added, against `m_pivotLevel`, and sets Locked, Clickable or
 * Fulfilled through its dispatcher. A click reports `m_pivotLevel` through `OnClickLevel`. The
 * node binds only for player characters with level data, and refreshes whenever that character's
 * attributes change.
 */
using System;
using Oblelin.Engine.Events;
using Game.Character.Scripts.Level;
using Oblelin.Game.Character;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class SkillTreePivotNode : DataReceiver<SkillTreeAttributeButton.AttributeParameters>, IUIEnumEventProvider<SkillTreePivotNode.PivotState>
    {
        public enum PivotState
        {
            Locked,
            Clickable,
            Fulfilled,
        }
        
        
        [SerializeField] UIEventDispatcher m_dispatcher;

        /// <summary>
        /// The threshold level, configured per node. It is shown in the label and compared against
        /// the attribute value.
        /// </summary>
        [SerializeField] int m_pivotLevel;
        [SerializeField] TextTarget m_levelText;
        [SerializeField] OblelinButton m_oblelinButton;

        /// <summary>
        /// Subscribers receive this node's `m_pivotLevel` when the button is clicked.
        /// </summary>
        public event Action<int> OnClickLevel;
        public UIEventDispatcher LinkedDispatcher => m_dispatcher;

        void OnEnable()
        {
            m_levelText.Set(m_pivotLevel);
        }

        public void SetEnabled(bool enable)
        {
            m_oblelinButton.Interactable = enable;
        }

        public void OnButtonClick()
        {
            OnClickLevel?.Invoke(m_pivotLevel);
        }

        protected override void OnDataSet(SkillTreeAttributeButton.AttributeParameters data)
        {
            var characterEntity = Data.CharacterEntity;
            // Both early returns skip the listener and the button wiring. Past these checks,
            // `RefreshState` can assume the level data exists.
            if (!ECS.EntityManager.HasComponent<PlayerCharacterComponent>(characterEntity))
                return;
            var hasObject = ECS.HasObject<BaseLevelData>(characterEntity);
            if (!hasObject)
                return;
            
            EventBus.WithContext(data.CharacterEntity).AddListener(CharacterEvents.ATTRIBUTES_MODIFIED, RefreshState);
            
            m_oblelinButton.OnClick.AddListener(OnButtonClick);

            SetEnabled(true);
            
            RefreshState();
        }

        protected override void OnDataRelease(SkillTreeAttributeButton.AttributeParameters data)
        {
            // Runs whatever `OnDataSet` did, even for entities it skipped. The node ends up with
            // its button disabled.
            EventBus.WithContext(data.CharacterEntity).RemoveListener(CharacterEvents.ATTRIBUTES_MODIFIED, RefreshState);
            m_oblelinButton.OnClick.RemoveListener(OnButtonClick);
            
            SetEnabled(false);
        }

        /// <summary>
        /// Fulfilled is checked first, then Clickable, then Locked. For example, with a pivot of
        /// 10: attribute 8 plus 3 AP makes 11 ≥ 10, so Clickable; attribute 8 plus 1 AP is Locked;
        /// attribute 10 is Fulfilled.
        /// </summary>
        void RefreshState()
        {
            var currentAP = (int) ECS.GetObject<BaseLevelData>(Data.CharacterEntity).AttributePoints;
            var characterAttributes = ECS.Get<CharacterAttributesComponent>(Data.CharacterEntity);
            var playerAttributeValue = (int)characterAttributes.Get(Data.Attribute);

            if (playerAttributeValue >= m_pivotLevel)
            {
                m_dispatcher.SetState(PivotState.Fulfilled);
                return;
            }
            if (playerAttributeValue + currentAP >= m_pivotLevel)
            {
                m_dispatcher.SetState(PivotState.Clickable);
                return;
            }
            m_dispatcher.SetState(PivotState.Locked);
        }
    }
}
