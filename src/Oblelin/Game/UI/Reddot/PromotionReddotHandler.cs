/*
 * Runs two kinds of promotion red dots. One is on the rank card, keyed by the promotion config.
 * The others are per objective, keyed by the objective config, and only for objectives that must
 * be submitted by hand. Event handlers set and clear them as progress, objective counts and
 * completion change. LoadSaveData rebuilds them from PromotionManager's live state instead of from
 * saved data, which is why AddSaveData writes nothing.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Engine.UI.Reddot;
using Oblelin.Game.Promotion;
using UnityEngine;

namespace Oblelin.Game.UI.Reddot
{
    public class PromotionReddotHandler : ReddotHandlerBase, IReddotSaveHandler
    {
        /// <summary>
        /// Reddot path for the rank card dot; its context is the tracked promotion's
        /// PromotionConfig.
        /// </summary>
        [UITag]
        [SerializeField]
        private string m_promotionRankCardPath;
        /// <summary>
        /// Reddot path shared by all objective dots; each objective is told apart by its config as
        /// the context.
        /// </summary>
        [UITag]
        [SerializeField]
        private string m_promotionObjectivePath;

        /// <summary>
        /// Left empty because these dots are worked out again from promotion state on load.
        /// </summary>
        public void AddSaveData(ref ReddotSaveData data)
        {
        }

        void IReddotSaveHandler.LoadSaveData(in ReddotSaveData data)
        {
            LoadSaveData(in data);
        }

        /// <summary>
        /// Looks only at the tracked promotion, and only if it is not completed. Full progress
        /// lights the rank card and skips the objectives; otherwise each objective goes through the
        /// same handler that live count updates use.
        /// </summary>
        public void LoadSaveData(in ReddotSaveData data)
        {
            var promotionData = PromotionManager.Instance.TrackingPromotion;
            if (promotionData != null && !promotionData.IsCompleted)
            {
                // Approximately allows for float rounding, so a progress of 0.9999999 counts as
                // full.
                if (Mathf.Approximately(promotionData.GetNormalizedProgress(), 1.0f))
                {
                    ReddotManager.TrySetDotActivationByPath(m_promotionRankCardPath, true, promotionData.PromotionConfig);
                }
                else
                {
                    var objectiveDataList = promotionData.AllPromotionObjectives;
                    int count = objectiveDataList.Count;
                    for (int i = 0; i < count; i++)
                    {
                        OnPromotionObjectiveCompletionChanged(objectiveDataList[i]);
                    }
                }
            }
        }

        protected override void OnEnable()
        {
            EventBus.AddListener<PromotionData>(PromotionEvents.PROMOTION_PROGRESSION_UPDATED, OnPromotionLevelReady);
            EventBus.AddListener<PromotionObjectiveData>(PromotionEvents.PROMOTIONOBJECTIVE_COMPLETION_COUNT_UPDATED, OnPromotionObjectiveCompletionChanged);
            EventBus.AddListener<PromotionData>(PromotionEvents.PROMOTION_COMPLETED, OnPromotionCompleted);
            EventBus.AddListener<PromotionObjectiveData>(PromotionEvents.PROMOTIONOBJECTIVE_COMPLETED, OnPromotionObjectiveCompleted);
        }

        protected override void OnDisable()
        {
            EventBus.RemoveListener<PromotionData>(PromotionEvents.PROMOTION_PROGRESSION_UPDATED, OnPromotionLevelReady);
            EventBus.RemoveListener<PromotionObjectiveData>(PromotionEvents.PROMOTIONOBJECTIVE_COMPLETION_COUNT_UPDATED, OnPromotionObjectiveCompletionChanged);
            EventBus.RemoveListener<PromotionData>(PromotionEvents.PROMOTION_COMPLETED, OnPromotionCompleted);
            EventBus.RemoveListener<PromotionObjectiveData>(PromotionEvents.PROMOTIONOBJECTIVE_COMPLETED, OnPromotionObjectiveCompleted);
        }

        /// <summary>
        /// Lights the rank card dot on every progression update, without checking the progress
        /// value itself.
        /// </summary>
        private void OnPromotionLevelReady(PromotionData promotionInstance)
        {
            ReddotManager.TrySetDotActivationByPath(m_promotionRankCardPath, true, promotionInstance.PromotionConfig);
        }

        /// <summary>
        /// Brings the dot in line with the wanted state and calls only when the two differ. For
        /// example, an active objective at progress 1.0 with no dot gets one, and an inactive
        /// objective, or one below 1.0, that has a dot loses it. Objectives that are not submitted
        /// by hand never get a dot.
        /// </summary>
        private void OnPromotionObjectiveCompletionChanged(PromotionObjectiveData promotionObjectiveData)
        {
            var promotionObjectiveConfig = promotionObjectiveData.PromotionObjectiveConfig;
            if (!promotionObjectiveConfig.NeedManuallySubmit)
            {
                return;
            }

            bool isPromotionObjectiveActive = promotionObjectiveData.IsActive && Mathf.Approximately(promotionObjectiveData.NormalizedProgress, 1.0f);
            bool hasRedDot = ReddotManager.IsDotActivateWithData(m_promotionObjectivePath, promotionObjectiveConfig);
            if (isPromotionObjectiveActive && !hasRedDot)
            {
                ReddotManager.TrySetDotActivationByPath(m_promotionObjectivePath, true, promotionObjectiveConfig);
            }
            else if (!isPromotionObjectiveActive && hasRedDot)
            {
                ReddotManager.TrySetDotActivationByPath(m_promotionObjectivePath, false, promotionObjectiveConfig);
            }
        }

        /// <summary>
        /// A completed objective that is submitted by hand loses its dot, but only if it has one.
        /// </summary>
        private void OnPromotionObjectiveCompleted(PromotionObjectiveData promotionObjectiveData)
        {
            var promotionObjectiveConfig = promotionObjectiveData.PromotionObjectiveConfig;
            if (!promotionObjectiveConfig.NeedManuallySubmit)
            {
                return;
            }

            if (ReddotManager.IsDotActivateWithData(m_promotionObjectivePath, promotionObjectiveConfig))
            {
                ReddotManager.TrySetDotActivationByPath(m_promotionObjectivePath, false, promotionObjectiveConfig);
            }
        }

        /// <summary>
        /// Clears the rank card dot if it is lit, then clears the dot of every objective that is
        /// submitted by hand, without first checking whether each one is lit.
        /// </summary>
        private void OnPromotionCompleted(PromotionData promotionInstance)
        {
            var promotionConfig = promotionInstance.PromotionConfig;
            if (ReddotManager.IsDotActivateWithData(m_promotionRankCardPath, promotionConfig))
            {
                ReddotManager.TrySetDotActivationByPath(m_promotionRankCardPath, false, promotionConfig);
            }

            var objectiveDataList = promotionInstance.AllPromotionObjectives;
            int count = objectiveDataList.Count;
            for (int i = 0; i < count; i++)
            {
                var promotionObjective = objectiveDataList[i].PromotionObjectiveConfig;
                if (promotionObjective.NeedManuallySubmit)
                {
                    ReddotManager.TrySetDotActivationByPath(m_promotionObjectivePath, false, promotionObjective);
                }
            }
        }
    }
}
