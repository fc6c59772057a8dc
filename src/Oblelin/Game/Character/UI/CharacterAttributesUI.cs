/*
 * Shows a character's attribute values and lets the player spend unspent attribute points before
 * applying them. When data is set, the widget reads the attributes component. If the entity also
 * has level data, it creates an AttributeModificationHandle that every attribute row shares. Each
 * handle update refreshes the points label, the EventSystem selection and an "Apply attributes"
 * control tip. Confirm input or ApplyModification writes the handle's result to the entity,
 * subtracts the spent points from the level data, calls Setup(Data) again and dispatches
 * ATTRIBUTES_MODIFIED. Cancel only acts while points are pending.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Input;
using Oblelin.Game.UI;
using Game.Character.Scripts.Level;
using TMPro;
using Unity.Entities;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

namespace Oblelin.Game.Character.UI
{
    public class CharacterAttributesUI : DataWidget<Entity>, ICancelHandler
    {
        [SerializeField] private TextMeshProUGUI m_availablePoints;
        [SerializeField] private ControlTipGroupUI m_controlTips;

        /// <summary>
        /// The EnumArray attribute ties the slots to CharacterAttribute, and the array is indexed
        /// by casting each enum value to int, so it needs one entry per enum value.
        /// </summary>
        [Oblelin.Engine.Tooling.EnumArray(typeof(CharacterAttribute))]
        [SerializeField] private CharacterAttributeValueUI[] m_attributeValues;

        private AttributeModificationHandle m_modificationHandle;

        private void OnEnable()
        {
            // Confirm is subscribed only while the widget is enabled; OnDisable removes it again.
            InputManager.UI.Confirm.performed += OnConfirm;

            if (ECS.Exists(Data))
                Setup(Data);
        }

        private void OnDisable()
        {
            InputManager.UI.Confirm.performed -= OnConfirm;
        }

        protected override void OnHideBegin()
        {
            m_controlTips.Clear(this);
        }

        /// <summary>
        /// Any level change on the bound entity rebuilds the widget, so the point count and values
        /// follow the new level.
        /// </summary>
        private void OnLevelChanged(Entity character)
        {
            if (ECS.Exists(Data))
                Setup(Data);
        }

        protected override void OnDataSet(Entity entity)
        {
            EventBus.WithContext(entity).AddListener<Entity>(CharacterEvents.LEVEL_CHANGED, OnLevelChanged);

            // The previous handle's tip is cleared and its OnUpdate is detached, so a replaced
            // handle can no longer drive this widget.
            if (m_modificationHandle != null)
            {
                m_controlTips.Clear(m_modificationHandle);
                m_modificationHandle.OnUpdate -= OnModificationUpdate;

                m_modificationHandle = null;
            }

            if (!ECS.Has<CharacterAttributesComponent>(entity))
            {
                Debug.LogError($"Entity {entity} does not have attributes.", this);
                // Returning here leaves m_modificationHandle null, so confirm, apply and cancel
                // all do nothing for this entity.
                return;
            }

            var attributes = ECS.Get<CharacterAttributesComponent>(entity);

            if (ECS.HasObject<BaseLevelData>(entity))
            {
                var level = ECS.GetObject<BaseLevelData>(entity);
                // Fractional points are floored, so 3.7 stored points give 3 spendable points.
                m_modificationHandle = new AttributeModificationHandle(Mathf.FloorToInt(level.AttributePoints));
                m_modificationHandle.OnUpdate += OnModificationUpdate;

                foreach (var attribute in EnumTraits<CharacterAttribute>.Values)
                {
                    // Stored values are rounded for display, so 12.4 shows as 12. Every row gets
                    // the same handle, so points spent in one row reduce what the others can
                    // spend.
                    m_attributeValues[(int)attribute].Setup(Mathf.RoundToInt(attributes.Get(attribute)), attribute, m_modificationHandle);
                }

                m_availablePoints.gameObject.SetActive(true);
                m_availablePoints.text = m_modificationHandle.AvailablePoints.ToString();
            }
            else
            {
                // With no level data there are no points to spend, so the values are shown
                // read-only and the points label is hidden.
                foreach (var attribute in EnumTraits<CharacterAttribute>.Values)
                {
                    m_attributeValues[(int)attribute].Setup(Mathf.RoundToInt(attributes.Get(attribute)));
                }

                m_availablePoints.gameObject.SetActive(false);
            }
        }

        protected override void OnDataRelease(Entity entity)
        {
            // This undoes the LEVEL_CHANGED listener that OnDataSet adds for the same entity.
            EventBus.WithContext(entity).RemoveListener<Entity>(CharacterEvents.LEVEL_CHANGED, OnLevelChanged);
        }

        private void OnModificationUpdate()
        {
            // While points are pending, this GameObject becomes the selected object, so the
            // EventSystem sends cancel events to OnCancel; with nothing pending the selection is
            // dropped.
            EventSystem.current.SetSelectedGameObject(m_modificationHandle.TotalAdded > 0 ? gameObject : null);
            m_availablePoints.text = m_modificationHandle.AvailablePoints.ToString();

            if (m_modificationHandle.TotalAdded > 0)
            {
                // The Has check keeps repeated updates from adding the same tip twice.
                if (!m_controlTips.Has(m_modificationHandle))
                    m_controlTips.AddControlTip(m_modificationHandle, InputManager.General.Interact, "Apply attributes");
            }
            else
                m_controlTips.Clear(m_modificationHandle);
        }

        private void OnConfirm(InputAction.CallbackContext context)
        {
            if (m_modificationHandle != null && m_modificationHandle.TotalAdded > 0)
                ApplyModification();
        }

        public void ApplyModification()
        {
            if (m_modificationHandle != null)
            {
                var levelData = ECS.GetObject<BaseLevelData>(Data);
                var attributes = ECS.Get<CharacterAttributesComponent>(Data);

                // Apply changes the local attributes value through ref and reports how many points
                // it used; ECS.Set then stores the result on the entity.
                m_modificationHandle.Apply(ref attributes, out int addedPoints);

                ECS.Set(Data, attributes);
                // For example, 5 stored points with 2 added leaves 3.
                levelData.AttributePoints -= addedPoints;

                Setup(Data);
                EventSystem.current.SetSelectedGameObject(null);

                EventBus.WithContext(Data).Dispatch(CharacterEvents.ATTRIBUTES_MODIFIED);
            }
        }

        public void OnCancel(BaseEventData eventData)
        {
            if (m_modificationHandle != null && m_modificationHandle.TotalAdded > 0)
            {
                // Setup(Data) is called again so the rows are set up from the entity's stored
                // attributes, which never received the pending additions.
                Setup(Data);
                EventSystem.current.SetSelectedGameObject(null);
            }
        }
    }
}
