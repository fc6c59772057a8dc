/*
 * Shows the details of one promotion level: its localized title, description and icon, one
 * PromotionObjectiveUI row per objective, the reward list, and an apply button that raises
 * OnApplyCurrentLevel with the current data. UpdateAdditionState derives the button state and one
 * custom state flag from the data's progress and completion. It runs on each data set and whenever
 * an objective event arrives through the EventBus. Those events are listened to only while the
 * widget is enabled.
 */
using System;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using I2.Loc;
using Oblelin.Game.Promotion;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI.Promotion
{
    public class PromotionDataDetailInfoUI : DataWidget<PromotionData>, IUICustomEventProvider
    {
        [SerializeField] private OblelinButton m_applyButton;
        [SerializeField] private Graphic m_buttonRaycaster;
        [SerializeField] private TMP_Text m_completedText;

        [Header("info")]
        [SerializeField] private Localize m_promotionTitleLoc;
        [SerializeField] private Localize m_descriptionLoc;
        [SerializeField] private GameObject m_descriptionGroup;
        [SerializeField] private Image m_promotionIcon;

        [Header("objective data")]
        [SerializeField] private GameObject m_objectiveGroup;
        [SerializeField] private ListView m_objectiveListView;
        [SerializeField] private PromotionObjectiveUI m_objectivePrefab;

        [Header("reward data")]
        [SerializeField] private RewardListViewUI m_rewardListView;


        #region additional state
        /// <summary>
        /// Cached once and returned by AdditionalEvents, naming the enum of extra state flags this
        /// widget dispatches.
        /// </summary>
        private static readonly Type _additionalStateType = typeof(ProdmotionDetailAdditionalState);

        [Serializable]
        private enum ProdmotionDetailAdditionalState
        {
            /// <summary>
            /// Each state is a single bit that is cast to UIEventMask when dispatched, so each flag
            /// can be switched on or off by itself.
            /// </summary>
            Locked = (1 << 19),
            Unlocked = (1 << 20),
            Accomplished = (1 << 21),
            Completed = (1 << 22),
        }

        public Type AdditionalEvents => _additionalStateType;

        #endregion additional state
        public event Action<PromotionData> OnApplyCurrentLevel;

        #region Ui Callback
        /// <summary>
        /// Used when data is null. It hides the completed text and the apply button and empties
        /// both lists.
        /// </summary>
        public void Clear()
        {
            m_completedText.enabled = false;
            m_applyButton.gameObject.SetActive(false);

            m_objectiveListView.Clear();
            m_rewardListView.Clear();
        }

        private void OnApplyButtonClicked()
        {
            this.OnApplyCurrentLevel?.Invoke(this.Data);
        }

        /// <summary>
        /// Updates only the first row whose data equals the changed objective. It then recomputes
        /// this widget's state from the level data.
        /// </summary>
        private void OnPromotionObjectiveUpdated(PromotionObjectiveData updatedObjectiveData)
        {
            for(int i = 0; i < m_objectiveListView.Count; i++)
            {
                var objectiveUI = m_objectiveListView[i] as PromotionObjectiveUI;
                if(objectiveUI != null && objectiveUI.Data == updatedObjectiveData)
                {
                    objectiveUI.UpdateExistData();
                    break;
                }
            }

            this.UpdateAdditionState();
        }

        private void UpdateAdditionState()
        {
            if(this.Data == null)
            {
                return;
            }

            // Progress counts as full when the normalized value is approximately 1, not only when
            // it is exactly 1.
            bool isDataCompleted = Mathf.Approximately(this.Data.GetNormalizedProgress(), 1);
            m_applyButton.gameObject.SetActive(!this.Data.IsCompleted);
            m_completedText.enabled = this.Data.IsCompleted;
            // The apply button and its raycast graphic are enabled together, and only while the
            // level is active and its progress is full.
            m_buttonRaycaster.raycastTarget = m_applyButton.Interactable = (this.Data.IsActive && isDataCompleted);

            // dispatch state
            this.m_dispatcher.Dispatch((UIEventMask)ProdmotionDetailAdditionalState.Accomplished, false, true);
            this.m_dispatcher.Dispatch((UIEventMask)ProdmotionDetailAdditionalState.Completed, false, true);
            this.m_dispatcher.Dispatch((UIEventMask)ProdmotionDetailAdditionalState.Locked, false, true);
            this.m_dispatcher.Dispatch((UIEventMask)ProdmotionDetailAdditionalState.Unlocked, false, true);

            // All four flags are first switched off instantly, then exactly one is switched on.
            // IsCompleted gives Completed whatever the progress; full progress without completion
            // gives Accomplished; anything else, such as progress 0.5, gives Unlocked.
            var newState = (this.Data.IsCompleted) ? ProdmotionDetailAdditionalState.Completed :
                (isDataCompleted) ? ProdmotionDetailAdditionalState.Accomplished : ProdmotionDetailAdditionalState.Unlocked;

            this.m_dispatcher.Dispatch((UIEventMask)newState, true, false);
        }

        /// <summary>
        /// Sets the apply button from data that may have been assigned while the widget was
        /// disabled and heard no events. With no data, the button is hidden and not interactable.
        /// </summary>
        private void OnEnable()
        {
            if(this.Data == null)
            {
                m_applyButton.Interactable = false;
                m_applyButton.gameObject.SetActive(false);
            }
            else
            {
                m_applyButton.Interactable = (this.Data != null && this.Data.IsCompleted);

                bool isDataCompleted = Mathf.Approximately(this.Data.GetNormalizedProgress(), 1);
                m_applyButton.gameObject.SetActive(!this.Data.IsCompleted);
                m_buttonRaycaster.raycastTarget = m_applyButton.Interactable = (this.Data.IsActive && isDataCompleted);
            }

            m_applyButton.OnClick.AddListener(this.OnApplyButtonClicked);

            // Both objective events go to the same handler, and both are removed again in
            // OnDisable.
            EventBus.AddListener<PromotionObjectiveData>(PromotionEvents.PROMOTIONOBJECTIVE_COMPLETION_COUNT_UPDATED, this.OnPromotionObjectiveUpdated);
            EventBus.AddListener<PromotionObjectiveData>(PromotionEvents.PROMOTIONOBJECTIVE_COMPLETED, this.OnPromotionObjectiveUpdated);
        }

        private void OnDisable()
        {
            m_applyButton.OnClick.RemoveListener(this.OnApplyButtonClicked);

            EventBus.RemoveListener<PromotionObjectiveData>(PromotionEvents.PROMOTIONOBJECTIVE_COMPLETION_COUNT_UPDATED, this.OnPromotionObjectiveUpdated);
            EventBus.RemoveListener<PromotionObjectiveData>(PromotionEvents.PROMOTIONOBJECTIVE_COMPLETED, this.OnPromotionObjectiveUpdated);
        }
        #endregion Ui Callback

        #region Data Process
        protected override void OnDataSet(PromotionData data)
        {
            // Checks the stored Data; a null value clears the widget and stops there.
            if(this.Data == null)
            {
                this.Clear();
                return;
            }

            // title and description
            var info = this.Data.PromotionInfo;
            m_promotionTitleLoc.SetLocalizedString(info.Name);
            m_descriptionLoc.SetLocalizedString(info.Description);
            m_promotionIcon.sprite = info.Icon;

            // State is updated before the objective rows are rebuilt, because it reads only the
            // level data and not the rows.
            this.UpdateAdditionState();

            // objectives
            var objectives = this.Data.AllPromotionObjectives;
            if(objectives.Count > 0)
            {
                m_objectiveGroup.SetActive(true);
                // The list is cleared only when objectives exist. When there are none, old rows
                // stay, but their group is hidden.
                m_objectiveListView.Clear();
                for(int i = 0; i < objectives.Count; i++)
                {
                    var objectiveUI = m_objectiveListView.Add(m_objectivePrefab);
                    objectiveUI.Setup(objectives[i]);
                }
            }
            else
            {
                m_objectiveGroup.SetActive(false);
            }

            // actions
            var actions = this.Data.PromotionConfig.PromotionCompletedActions;

            if(actions.Count > 0)
            {
                // Rewards are shown or hidden without animation.
                m_rewardListView.ShowInstant();
                m_rewardListView.Setup(this.Data.PromotionConfig.PromotionCompletedActions);
            }
            else
            {
                m_rewardListView.HideInstant();
            }
        }

        protected override void OnDataRelease(PromotionData data)
        {
        }

        #endregion Data Process
    }
}
