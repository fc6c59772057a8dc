/*
 * Shows one character entity's six attribute levels as notch fills and its unspent attribute
 * points as a localized label. When an entity is assigned, it subscribes to that entity's
 * ATTRIBUTES_MODIFIED and LEVEL_CHANGED events and draws once. Each event redraws only while the
 * entity still exists. Release removes the same two listeners, so each set must be paired with a
 * release for the same entity.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using I2.Loc;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Character.UI
{
    public class CharacterAttributeCardUI : DataReceiver<Entity>
    {
        #region Private serialized fields

        [SerializeField] 
        private LocalizationParamsManager m_currentAP;
        [SerializeField]
        private NotchFillUI m_security;
        [SerializeField]
        private NotchFillUI m_medical;
        [SerializeField]
        private NotchFillUI m_engineer;
        [SerializeField]
        private NotchFillUI m_pilot;
        [SerializeField]
        private NotchFillUI m_science;
        [SerializeField]
        private NotchFillUI m_social;
        
        #endregion

        #region Private fields
        
        /// <summary>
        /// Attribute value that maps to a full notch bar; each attribute is divided by it before
        /// being passed to ChangeValue.
        /// </summary>
        private const uint MAX_ATTRIBUTE_VALUE = 100;

        #endregion
        
        #region Private methods

        private void OnChange()
        {
            // Skips the redraw if the entity no longer exists, since the redraw reads its
            // components.
            if (ECS.Exists(Data))
            {
                UpdateAttributePoints();
            }
        }

        private void OnLevelChange(Entity character)
        {
            // Same existence guard as OnChange; the character argument is not read because Data
            // already identifies the entity.
            if (ECS.Exists(Data))
            {
                UpdateAttributePoints();
            }
        }

        private void UpdateAttributePoints()
        {
            // Level data is optional: without it the points label keeps its previous state and
            // only the bars update.
            if (ECS.HasObject<global::Game.Character.Scripts.Level.BaseLevelData>(Data))
            {
                global::Game.Character.Scripts.Level.BaseLevelData levelData = ECS.GetObject<global::Game.Character.Scripts.Level.BaseLevelData>(Data);
                // Hides the label when nothing is left to spend; the ATTRIBUTE_POINTS localization
                // parameter carries the count.
                m_currentAP.gameObject.SetActive(levelData.AttributePoints > 0);
                m_currentAP.SetParameterValue("ATTRIBUTE_POINTS", levelData.AttributePoints.ToString());
            }

            // Unlike the level data, this component is read without a presence check, so the
            // entity must carry it.
            CharacterAttributesComponent attributes = ECS.Get<CharacterAttributesComponent>(Data);

            m_security.ChangeValue(attributes.Security / MAX_ATTRIBUTE_VALUE);
            m_medical.ChangeValue(attributes.Medical / MAX_ATTRIBUTE_VALUE);
            m_engineer.ChangeValue(attributes.Engineering / MAX_ATTRIBUTE_VALUE);
            m_pilot.ChangeValue(attributes.Piloting / MAX_ATTRIBUTE_VALUE);
            m_science.ChangeValue(attributes.Science / MAX_ATTRIBUTE_VALUE);
            m_social.ChangeValue(attributes.Social / MAX_ATTRIBUTE_VALUE);
        }

        #endregion

        #region Protected methods

        protected override void OnDataSet(Entity data)
        {
            EventBus.WithContext(data).AddListener(CharacterEvents.ATTRIBUTES_MODIFIED, OnChange);
            EventBus.WithContext(data).AddListener<Entity>(CharacterEvents.LEVEL_CHANGED, OnLevelChange);
            // Draws at once so the card is correct before any event fires.
            UpdateAttributePoints();
        }
        
        protected override void OnDataRelease(Entity data)
        {
            EventBus.WithContext(data).RemoveListener(CharacterEvents.ATTRIBUTES_MODIFIED, OnChange);
            EventBus.WithContext(data).RemoveListener<Entity>(CharacterEvents.LEVEL_CHANGED, OnLevelChange);
        }

        #endregion
    }
}
