/*
 * Shows the skill point count of the entity given as data and refreshes it on LEVEL_CHANGED in
 * that entity's event context while the data is set. The count goes either into a localization
 * parameter or straight into a text field.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Game.Character.Scripts.Level;
using I2.Loc;
using TMPro;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Character.UI
{
    public class SkillPointCountUI : DataReceiver<Entity>
    {
        /// <summary>
        /// Parameter name that the localized text fills with the count.
        /// </summary>
        private const string PARAMETER_KEY = "SP_COUNT";

        [SerializeField]
        private GameObject m_countGameObject;
        [SerializeField]
        private bool m_useLocalization;
        [SerializeField]
        private LocalizationParamsManager m_localizationParameters;

        [SerializeField]
        private TMP_Text m_text;

        protected override void OnDataSet(Entity entity)
        {
            EventBus.WithContext(entity).AddListener<Entity>(CharacterEvents.LEVEL_CHANGED, OnLevelChanged);

            // Refreshes at once so the count shows before any level change.
            UpdateData();
        }

        protected override void OnDataRelease(Entity entity)
        {
            EventBus.WithContext(entity).RemoveListener<Entity>(CharacterEvents.LEVEL_CHANGED, OnLevelChanged);
        }

        private void OnLevelChanged(Entity character)
        {
            UpdateData();
        }

        private void UpdateData()
        {
            // An entity without BaseLevelData leaves the display as it was; nothing is hidden or
            // cleared.
            if(ECS.HasObject<BaseLevelData>(Data))
            {
                var levelData = ECS.GetObject<BaseLevelData>(Data);

                m_countGameObject.SetActive(true);

                if (m_useLocalization)
                {
                    m_localizationParameters.SetParameterValue(PARAMETER_KEY, levelData.SkillPoints.ToString());
                }
                else
                {
                    m_text.text = levelData.SkillPoints.ToString();
                }
            }
        }
    }
}
