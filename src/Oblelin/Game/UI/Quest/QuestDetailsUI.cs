/*
 * Shows one quest's image, name, description and visible objectives, and sets custom dispatcher
 * states that say whether the panel is empty, shows a completed or uncompleted quest, and whether
 * that quest is untracked. SetQuest and SetEmpty both start from ClearContent, then
 * SetAdditionalState leaves only one of HasUncompletedQuest, HasCompletedQuest and Empty on. While
 * enabled, objective and progress events from EventBus redraw the shown quest through
 * RefreshDetails, and the track button raises OnTrackButtonClicked with that quest.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game.Localization;
using Oblelin.Game.Quest;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI.Quest
{
    /// <summary>
    /// Display quest details
    /// </summary>
    public class QuestDetailsUI : UIWidget, IUICustomEventProvider
    {
        //==============================================
        // enum definition
        //==============================================
        private static readonly Type _additionalEventType = typeof(QuestDetailsUIAddition);

        /// <summary>
        /// Custom states exposed through AdditionalEvents; each member is a single distinct bit,
        /// from bit 19 upward.
        /// </summary>
        private enum QuestDetailsUIAddition
        {
            HasUncompletedQuest     = 0b1 << 19,
            HasCompletedQuest       = 0b1 << 20,
            Empty                   = 0b1 << 21,
            ShowingUntrackedQuest = 0b1 << 22,
        }

        //==============================================
        // Event definition
        //==============================================
        public event Action<QuestData>  OnTrackButtonClicked;

        //==============================================
        // Component definition
        //==============================================
        [SerializeField] private Image          m_questImage;
        [SerializeField] private Sprite         m_defaultQuestImage;
        [SerializeField] private TextTarget     m_questNameText;
        [SerializeField] private TextTarget     m_questDescriptionText;
        [SerializeField] private ListView       m_objectivesListView;
        [SerializeField] private QuestObjectiveUI m_questObjectiveUIPrefab;
        [SerializeField] private UIWidget         m_rewardGroup;
        [SerializeField] private RewardListViewUI m_rewardListView;
        [SerializeField] private OblelinButton   m_trackButton;
        private QuestData                     m_currentQuest;

        public Type AdditionalEvents => _additionalEventType;

        /// <summary>
        /// quest must not be null, since IsCompleted is read from it. With tracked false the track
        /// button stays clickable and ShowingUntrackedQuest is switched on; with tracked true both
        /// go the other way.
        /// </summary>
        public void SetQuest(QuestData quest, bool tracked = false)
        {
            ClearContent();

            m_currentQuest = quest;
            RefreshDetails();
            if (m_currentQuest.IsCompleted())
                SetAdditionalState(QuestDetailsUIAddition.HasCompletedQuest);
            else
                SetAdditionalState(QuestDetailsUIAddition.HasUncompletedQuest);
            m_trackButton.Interactable = !tracked;
            // Must follow SetAdditionalState, which switches off every other enum value,
            // ShowingUntrackedQuest included; placed earlier, the value set here would be cleared
            // again.
            m_dispatcher.Dispatch(QuestDetailsUIAddition.ShowingUntrackedQuest, !tracked, true);
        }

        public void SetEmpty()
        {
            ClearContent();
            SetAdditionalState(QuestDetailsUIAddition.Empty);
        }

        /// <summary>
        /// Dropping the quest reference makes the event handlers that check m_currentQuest stop
        /// redrawing until a new quest is set.
        /// </summary>
        private void ClearContent()
        {
            m_questImage.sprite = m_defaultQuestImage;
            m_questNameText.Set(string.Empty);
            m_questDescriptionText.Set(string.Empty);
            m_objectivesListView.Clear();
            m_rewardListView.Clear();
            m_currentQuest = null;
        }

        private void SetQuestImage()
        {
            var questImage = m_currentQuest.QuestConfig.QuestImage;
            if (questImage != null)
            {
                m_questImage.sprite = questImage;
            }
            else
            {
                m_questImage.sprite = m_defaultQuestImage;
            }
        }

        /// <summary>
        /// Needs m_currentQuest to be set. The event handlers call it again, so the objective rows
        /// are rebuilt from scratch each time.
        /// </summary>
        private void RefreshDetails()
        {
            SetQuestImage();
            m_questNameText.Set(m_currentQuest.QuestConfig.QuestNameLoc);
            m_questDescriptionText.Set(m_currentQuest.QuestConfig.QuestDescriptionLoc);

            m_objectivesListView.Clear();
            var objectives = m_currentQuest.AllQuestObjectives;
            for (int i = 0; i < objectives.Count; i++)
            {
                // Only Active or Completed objectives get a row. For example, objectives
                // Completed, Active and one of another status give two rows.
                if (objectives[i].QuestObjectiveStatus == QuestObjectiveStatus.Active ||
                    objectives[i].QuestObjectiveStatus == QuestObjectiveStatus.Completed)
                {
                    var item = m_objectivesListView.Add<QuestObjectiveUI>(m_questObjectiveUIPrefab);
                    item.Setup(objectives[i]);
                }
            }

            // The reward group is only hidden here: when there are completion actions but the
            // reward list has no items, or when there are none, in which case the list is also
            // emptied.
            if(m_currentQuest.QuestConfig.QuestCompletedActions.Count > 0)
            {
                if (m_rewardListView.Count < 1)
                {
                    m_rewardGroup.HideInstant();
                }
            }
            else
            {
                m_rewardListView.Clear();
                m_rewardGroup.HideInstant();
            }            
        }

        /// <summary>
        /// Redraws for any objective event while a quest is shown; the objective passed in is not
        /// matched against the current quest.
        /// </summary>
        private void OnQuestObjectiveChanged(QuestObjectiveData questObjective)
        {
            if (m_currentQuest == null)
                return;

            RefreshDetails();
        }

        /// <summary>
        /// Walks every enum value. It turns nextState on, with the third argument false, if it is
        /// not active, and turns each other active value off with it true. For example, SetEmpty on
        /// a panel showing an untracked completed quest turns Empty on and HasCompletedQuest and
        /// ShowingUntrackedQuest off.
        /// </summary>
        private void SetAdditionalState(QuestDetailsUIAddition nextState)
        {
            var createUIAdditionalEvent = EnumTraits<QuestDetailsUIAddition>.Values;
            for (int i = 0; i < createUIAdditionalEvent.Count; i++)
            {
                if (createUIAdditionalEvent[i] == nextState)
                {
                    if (!m_dispatcher.State.IsActive(nextState))
                    {
                        m_dispatcher.Dispatch(nextState, true, false);
                    }
                }
                else
                {
                    if (m_dispatcher.State.IsActive(createUIAdditionalEvent[i]))
                    {
                        m_dispatcher.Dispatch(createUIAdditionalEvent[i], false, true);
                    }
                }
            }
        }

        private void OnQuestProgressUpdated(QuestData updatedQuest)
        {
            // Reference comparison: only the shown quest triggers a redraw, and a null current
            // quest never matches an update.
            if (m_currentQuest != updatedQuest)
            {
                return;
            }

            RefreshDetails();
        }

        private void OnTrackButtonMouseClicked()
        {
            // Clicks while empty are ignored, so subscribers get a non-null quest.
            if (m_currentQuest != null)
                OnTrackButtonClicked?.Invoke(m_currentQuest);
        }

        //==============================================
        // Level life circle method definition
        //==============================================
        private void OnEnable()
        {
            EventBus.AddListener<QuestObjectiveData>(QuestEvents.QUESTOBJECTIVE_COMPLETED, OnQuestObjectiveChanged);
            EventBus.AddListener<QuestObjectiveData>(QuestEvents.QUESTOBJECTIVE_COMPLETION_COUNT_UPDATED, OnQuestObjectiveChanged);
            EventBus.AddListener<QuestData>(QuestEvents.ON_QUEST_PROGRESS_LEVEL_CHANGED, OnQuestProgressUpdated);


            m_trackButton.OnClick.AddListener(OnTrackButtonMouseClicked);   
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<QuestObjectiveData>(QuestEvents.QUESTOBJECTIVE_COMPLETED, OnQuestObjectiveChanged);
            EventBus.RemoveListener<QuestObjectiveData>(QuestEvents.QUESTOBJECTIVE_COMPLETION_COUNT_UPDATED, OnQuestObjectiveChanged);
            EventBus.RemoveListener<QuestData>(QuestEvents.ON_QUEST_PROGRESS_LEVEL_CHANGED, OnQuestProgressUpdated);

            m_trackButton.OnClick.RemoveListener(OnTrackButtonMouseClicked);
        }
    }
}
