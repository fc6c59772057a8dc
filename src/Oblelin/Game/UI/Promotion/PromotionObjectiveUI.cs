/*
 * Shows one promotion objective: its localized text, a count/required progress label, a completion
 * state flag, and submit controls for objectives that need manual submission. UpdateExistData
 * recomputes all of this from the data. Refresh calls it instantly after setting the text, and it
 * runs again whenever money or warehouse items change while the row is enabled. Both submit
 * buttons lead to OnSubmitButtonClicked, which pays a money donation or hands an item donation to
 * its data.
 */
using System;
using System.Threading;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game;
using Oblelin.Game.BaseCamp.Economy;
using static Oblelin.Game.BaseCamp.Economy.MoneyEvents;
using Oblelin.Game.General.Donation;
using Oblelin.Game.Localization;
using Oblelin.Game.Storage;
using UnityEngine;

namespace Oblelin.Game.UI.Promotion
{
    public class PromotionObjectiveUI : ViewUI<PromotionObjectiveData>, IUICustomEventProvider
    {
        [SerializeField] private UIEventDispatcher m_dispatcher;
        [SerializeField] private TextTarget m_objectiveLoc;
        [SerializeField] private TextTarget m_progressText;

        [SerializeField] private OblelinButton m_submitButton;
        [SerializeField] private OblelinHoldButton m_holdSubmitButton;

        [SerializeField] private TooltipElement m_submitTooltip;

        /// <summary>
        /// The interface returns the dispatcher assigned in the inspector.
        /// </summary>
        UIEventDispatcher IUIEventProvider.LinkedDispatcher => m_dispatcher;

        #region additional state
        private static readonly Type _additionalEvents = typeof(State);

        [Serializable]
        private enum State
        {
            /// <summary>
            /// A single bit cast to UIEventMask, switched on while the objective is completed and
            /// off otherwise.
            /// </summary>
            ObjectiveCompleted = (1 << 19)
        }

        public Type AdditionalEvents => _additionalEvents;
        #endregion additional state

        public void UpdateExistData(bool instant = false)
        {
            var data = this.Data;
            if(data == null)
            {
                return;
            }

            // Default label, for example 2/5; the donation branches below may replace it.
            var progressText = $"{data.CompletionCount}/{data.RequiredCompletionCount}";
            var isCompleted = data.IsCompleted;            
            m_dispatcher.Dispatch((UIEventMask)State.ObjectiveCompleted, isCompleted, instant);

            // button
            var needsSubmitDirectly = data.PromotionObjectiveConfig.NeedManuallySubmit;
            // The plain submit button is shown only for objectives that need manual submission.
            // The hold button below is only made interactable or not.
            m_submitButton.gameObject.SetActive(needsSubmitDirectly);

            if(needsSubmitDirectly)
            {
                bool hasEnoughItemOrMoney = false;

                if(data is DonationPromotionObjectiveData donationData)
                {
                    // Checks only the money still owed: requiring 500 with 200 given checks for
                    // 300. When that is affordable the label is emptied; otherwise it shows
                    // 200/500.
                    hasEnoughItemOrMoney = MoneyHelper.HasEnoughMoney((ulong)(donationData.RequireDonation - donationData.CurrentDonation));
                    progressText = (hasEnoughItemOrMoney) ? string.Empty : $"{donationData.CurrentDonation}/{donationData.RequireDonation}";

                    // disable tooltip for a actionable donation
                    m_submitTooltip.enabled = false;
                    m_submitTooltip.SetBinder(null);
                }
                else if(data is ItemDonationPromotionObjectiveData itemDonationData)
                {
                    var itemDonationConfig = itemDonationData.PromotionObjectiveConfig as ItemDonationPromotionObjectiveConfig;
                    hasEnoughItemOrMoney = (itemDonationData.AvailableDonation >= itemDonationConfig.RequiredItems.Quantity);
                    // The binder fills an ItemCostUI on the tooltip object with the required
                    // items.
                    m_submitTooltip.SetBinder(tooltipObject => {
                        ItemCostUI costUI = tooltipObject.GetComponent<ItemCostUI>();
                        var config = (ItemDonationPromotionObjectiveConfig)itemDonationData.PromotionObjectiveConfig;
                        costUI.Setup(config.RequiredItems);
                    });

                    progressText = (hasEnoughItemOrMoney) ? string.Empty : $"{itemDonationData.AvailableDonation}/{itemDonationData.RequiredCompletionCount}";
                    // The label shows available items against the required count until enough are
                    // held. The tooltip stays on until the objective is completed.
                    m_submitTooltip.enabled = (data.PromotionObjectiveStatus != PromotionStatus.Completed);
                }

                // Submitting needs enough money or items plus an Active status. A manual objective
                // of any other data type leaves this false.
                m_holdSubmitButton.Interactable = hasEnoughItemOrMoney && data.PromotionObjectiveStatus == PromotionStatus.Active;
            }
            else
            {
                m_submitTooltip.enabled = false;
            }

            m_progressText.Set(progressText);
        }

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            #region Objective Text
            var objectiveConfig = this.Data.PromotionObjectiveConfig;
            var lockPack = objectiveConfig.TextLockPack;
            // An empty localization term shows a warning text in place of the objective and logs a
            // warning with the config as context.
            if(string.IsNullOrEmpty(lockPack.TextLoc.mTerm))
            {
                m_objectiveLoc.Set($"{objectiveConfig} has empty lockey");
                Debug.LogWarning($"{objectiveConfig} has empty lockey", objectiveConfig);
            }
            else
            {
                m_objectiveLoc.Set(lockPack);
            }
            #endregion Objective Text


            #region Progress
            // Progress is applied instantly here, while event-driven updates use the default
            // non-instant call.
            this.UpdateExistData(true);
            #endregion Progress
        }

        #region UI Callback
        private void OnSubmitButtonClicked()
        {
            var data = this.Data;
            // Ignored when there is no data or when the objective does not need manual submission.
            if(data == null || !data.PromotionObjectiveConfig.NeedManuallySubmit)
            {
                return;
            }


            if(data is DonationPromotionObjectiveData donationData)
            {
                #region Donation
                var objectiveConfig = donationData.PromotionObjectiveConfig as DonationPromotionObjectiveConfig;
                // The owed amount here comes from the config's Amount, while UpdateExistData reads
                // RequireDonation.
                var leftDonation = objectiveConfig.Amount - donationData.CurrentDonation;

                // DONATED is dispatched only if the money was actually spent.
                if(MoneyHelper.TrySpendMoney((ulong)leftDonation))
                {
                    EventBus.Dispatch(DonationEvent.DONATED, leftDonation);
                }

                #endregion Donation
            }
            else if(data is ItemDonationPromotionObjectiveData itemDonationData)
            {
                itemDonationData.SubmitDonation();
            }
        }

        /// <summary>
        /// A money change can change whether a donation is affordable, so the row is recomputed.
        /// </summary>
        private void OnMoneyChanged(MoneyChangeEvent moneyChange)
        {
            if(this.Data != null) {
                this.UpdateExistData();
            }
        }

        /// <summary>
        /// A warehouse change can change the available items for an item donation.
        /// </summary>
        private void OnWarehouseItemChanged(StorageItemChangeData eventData)
        {
            if(this.Data != null) {
                this.UpdateExistData();
            }
        }

        protected override void OnEnable()
        {
            // Base enable runs first, and every listener added here is removed in OnDisable.
            base.OnEnable();
            m_submitButton.OnClick.AddListener(this.OnSubmitButtonClicked);
            m_holdSubmitButton.OnActivated.AddListener(this.OnSubmitButtonClicked);

            EventBus.AddListener<MoneyChangeEvent>(MoneyEvents.MONEY_CHANGED, this.OnMoneyChanged);
            EventBus.AddListener<StorageItemChangeData>(StorageEvents.WAREHOUSE_ITEM_ADDED, this.OnWarehouseItemChanged);
            EventBus.AddListener<StorageItemChangeData>(StorageEvents.WAREHOUSE_ITEM_REMOVED, this.OnWarehouseItemChanged);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            m_submitButton.OnClick.RemoveListener(this.OnSubmitButtonClicked);
            m_holdSubmitButton.OnActivated.RemoveListener(this.OnSubmitButtonClicked);

            EventBus.RemoveListener<MoneyChangeEvent>(MoneyEvents.MONEY_CHANGED, this.OnMoneyChanged);
            EventBus.RemoveListener<StorageItemChangeData>(StorageEvents.WAREHOUSE_ITEM_ADDED, this.OnWarehouseItemChanged);
            EventBus.RemoveListener<StorageItemChangeData>(StorageEvents.WAREHOUSE_ITEM_REMOVED, this.OnWarehouseItemChanged);
        }
        #endregion UI Callback
    }
}
