/*
 * One row of the quest list. Setup fills the name, the selected-state name, the image and a
 * completed/total objective count from a QuestData, and sets custom dispatcher states for
 * completion and tracking. SetTracked and SetSelected drive the row's select toggle. The extra
 * track button forwards clicks as OnTrackClicked with the row itself, so the owning list can read
 * CurrentQuestData.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI.Quest
{
    /// <summary>
    /// Single entry of the quest list
    /// Quest name, quest image, objective progress and track button
    /// </summary>
    public class QuestListItemUI : UIWidget, IUICustomEventProvider
    {
        //==============================================
        // Event definition
        //==============================================
        [Serializable]
        public enum QuestListItemEvent
        {
            /// <summary>
            /// Single distinct bits from bit 19, listed through AdditionalEvents as custom
            /// dispatcher states.
            /// </summary>
            QuestTracked      = 0b0001 << 19,
            QuestCompleted    = 0b0001 << 20,
        }

        //==============================================
        // Event definition
        //==============================================
        public event Action<QuestListItemUI> OnTrackClicked;

        //==============================================
        // Component definition
        //==============================================
        [SerializeField] private Image          m_questImage;
        [SerializeField] private TextTarget     m_questNameText;
        [SerializeField] private TextTarget     m_questNameSelectedText; //特殊文本，用于被选中时展示
        [SerializeField] private TextTarget     m_questObjectiveProgressText;
        [SerializeField] private OblelinButton   m_extraTrackButton;
        [SerializeField] private OblelinToggle   m_selectToggle;
        public QuestData CurrentQuestData { get; private set; }

        //==============================================
        // Private Method
        //==============================================
        private static readonly Type _additionalEventType = typeof(QuestListItemEvent);
        /// <summary>
        /// False with no quest or a completed one, which disables the track button in both cases.
        /// </summary>
        private bool IsTrackButtonInteractable => CurrentQuestData != null && !CurrentQuestData.IsCompleted();

        //==============================================
        // Shared Method
        //==============================================
        public Type AdditionalEvents => _additionalEventType;
        /// <summary>
        /// Tracking turns the select toggle on, but untracking leaves it as it is. The track button
        /// ends up enabled only for an untracked, uncompleted quest.
        /// </summary>
        public void SetTracked(bool tracked)
        {
            m_dispatcher.Dispatch(QuestListItemEvent.QuestTracked, tracked, false);
            m_extraTrackButton.Interactable = !tracked && IsTrackButtonInteractable;
            if (tracked)
            {
                m_selectToggle.SetValueWithNotify(true, true, false);
            }
        }

        public void SetSelected(bool selected)
        {
            m_selectToggle.SetValueWithNotify(selected, true, false);
        }

        /// <summary>
        /// questData must not be null. The toggle is reset to off at the end, so a row starts
        /// unselected and callers select it afterwards.
        /// </summary>
        public void Setup(QuestData questData)
        {
            CurrentQuestData = questData;

            // Unity object check: a row without an image component skips the sprite.
            if(m_questImage)
            {
                m_questImage.sprite = questData.QuestConfig.QuestImage;
            }            
            m_questNameText.Set(CurrentQuestData.QuestConfig.QuestNameLoc);
            m_questNameSelectedText.Set(CurrentQuestData.QuestConfig.QuestNameLoc);

            var objectives = CurrentQuestData.AllQuestObjectives;
            int completeCount = 0;
            // Counts completed objectives. For example, 2 of 3 completed gives "2/3", and a quest
            // with no objectives gives "0/0".
            for (int i = 0; i < objectives.Count; ++i)
                completeCount += (objectives[i].IsCompleted() ? 1 : 0);
            m_questObjectiveProgressText.Set(string.Format("{0}/{1}", completeCount,objectives.Count));

            m_extraTrackButton.Interactable = IsTrackButtonInteractable;

            m_dispatcher.Dispatch(QuestListItemEvent.QuestCompleted, CurrentQuestData.IsCompleted(), false);
            m_selectToggle.SetValueWithNotify(false, true, false);
        }

        //==============================================
        // Level life circle method definition
        //==============================================
        private void OnEnable()
        {
            m_extraTrackButton.OnClick.AddListener(OnTrackButtonClicked);
        }

        private void OnDisable()
        {
            m_extraTrackButton.OnClick.RemoveListener(OnTrackButtonClicked);
        }

        private void OnTrackButtonClicked()
        {
            OnTrackClicked?.Invoke(this);
        }
    }
}
