/*
 * Renders one attribute row in one of two modes. In read-only mode it shows just the current
 * value. In editable mode, plus and minus buttons feed an AttributeModificationHandle that several
 * rows can share. The row subscribes to the handle's OnUpdate, so when rows share a handle, an
 * edit on any row refreshes every row's pending count and buttons. For example, all plus buttons
 * disable once the budget reaches zero. Each Setup first unsubscribes from any earlier handle, and
 * the button listeners are tied to OnEnable and OnDisable.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using TMPro;
using UnityEngine;

namespace Oblelin.Game.Character.UI
{
    public class CharacterAttributeValueUI : UIToggleView
    {
        #region Private serialized fields

        [SerializeField]
        private TextMeshProUGUI m_currentValue;
        [SerializeField]
        private TextMeshProUGUI m_addedValue;
        [SerializeField]
        private OblelinButton m_plusButton;
        [SerializeField]
        private OblelinButton m_minusButton;

        #endregion

        #region Private fields

        private CharacterAttribute m_targetAttribute;

        /// <summary>
        /// Null in read-only mode; while it is set, UpdateState is subscribed to its OnUpdate.
        /// </summary>
        private AttributeModificationHandle m_modificationHandle;

        #endregion

        #region MonoBehaviour methods

        private void OnEnable()
        {
            // Listeners exist only while the row is enabled. In read-only mode the buttons are
            // hidden, so their handlers, which need a handle, cannot be clicked.
            m_plusButton.OnClick.AddListener(OnAddAttribute);
            m_minusButton.OnClick.AddListener(OnRemoveAttribute);
        }

        private void OnDisable()
        {
            m_plusButton.OnClick.RemoveListener(OnAddAttribute);
            m_minusButton.OnClick.RemoveListener(OnRemoveAttribute);
        }

        #endregion

        #region Private methods

        private void ClearModificationHandle()
        {
            // Unsubscribing before dropping the reference keeps a replaced handle from calling
            // UpdateState on this row.
            if (m_modificationHandle != null)
            {
                m_modificationHandle.OnUpdate -= UpdateState;
                m_modificationHandle = null;
            }
        }

        #endregion
        
        #region Public methods

        /// <summary>
        /// Read-only mode hides the pending value and both buttons.
        /// </summary>
        public void Setup(int currentValue)
        {
            ClearModificationHandle();

            m_currentValue.text = currentValue.ToString();

            m_addedValue.gameObject.SetActive(false);
            m_plusButton.gameObject.SetActive(false);
            m_minusButton.gameObject.SetActive(false);
        }

        public void Setup(int currentValue, CharacterAttribute target, AttributeModificationHandle modificationHandle)
        {
            ClearModificationHandle();
            
            m_targetAttribute = target;
            
            m_modificationHandle = modificationHandle;

            m_currentValue.text = currentValue.ToString();

            m_addedValue.gameObject.SetActive(true);
            m_plusButton.gameObject.SetActive(true);
            m_minusButton.gameObject.SetActive(true);
            
            // Subscribed only after the target and handle are stored, so UpdateState always reads
            // the current pair.
            m_modificationHandle.OnUpdate += UpdateState;
            
            // Called directly once because OnUpdate only fires on later edits.
            UpdateState();
        }

        #endregion

        #region Private methods

        private void UpdateState()
        {
            m_addedValue.text = m_modificationHandle.GetAttribute(m_targetAttribute).ToString();
            // Plus depends only on the shared budget, and minus on this attribute's own pending
            // count, so a row can only remove points it added since the last Reset or Clear.
            m_plusButton.Interactable = m_modificationHandle.CanAdd;
            m_minusButton.Interactable = m_modificationHandle.CanSubstract(m_targetAttribute);
        }

        private void OnAddAttribute()
        {
            m_modificationHandle.AddPoint(m_targetAttribute);
        }

        private void OnRemoveAttribute()
        {
            m_modificationHandle.SubstractPoint(m_targetAttribute);
        }

        #endregion
    }


}
