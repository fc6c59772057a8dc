/*
 * Ties an unlock to reaching a promotion index. AreRequirementsMet compares the promotion
 * manager's previous promotion index with m_promotionLevel. RequiredPromotionConfig looks up the
 * config of the promotion at that index. AddRequirementData writes the index onto an entity as a
 * RequiresPromotionLevelComponent. GetEventHandle listens for completed promotions and notifies
 * only when the completed promotion's index equals the configured one.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.Promotion;
using I2.Loc;
using Unity.Entities;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Oblelin.Game.Research.UnlockRequirement
{
    public class RequiredPromotionLevel : IUnlockRequirement
    {
        [SerializeField]
        private int m_promotionLevel;

        [SerializeField]
        private LocalizedString m_descLockey;

        public LocalizedString DescLockey => this.m_descLockey;

        public PromotionConfig RequiredPromotionConfig
        {
            get
            {
                IReadOnlyList<PromotionData> promotions = Singleton<PromotionManager>.Instance.Promotions;
                // Valid indexes run from 0 to Count - 1. With 4 promotions, a value of 4 or -1
                // logs an error and returns null, so callers must handle a null config.
                if (m_promotionLevel < 0 || m_promotionLevel > promotions.Count - 1)
                {
                    Debug.LogError($"recquired promotion level_{m_promotionLevel} is invalid");
                    return null;
                }
                return promotions[m_promotionLevel].PromotionConfig;
            }
        }

        public int RequirementCount => 1;

        public bool AreRequirementsMet()
        {
            // Passes when PrevPromotionLevelIndex is at or above the configured index; index 2 is
            // met at 2, 3 and beyond.
            return Singleton<PromotionManager>.Instance.PrevPromotionLevelIndex >= this.m_promotionLevel;
        }

        public void AddRequirementData(EntityManager entityManager, Entity entity)
        {
            entityManager
                .AddComponentData(
                    entity,
                    new RequiresPromotionLevelComponent
                    {
                        Value = this.m_promotionLevel
                    });
        }

        IEventHandle IUnlockRequirement.GetEventHandle()
        {
            return new UnlockRequirementEventHandle(UnlockRequirementEventDelegate);

            Action UnlockRequirementEventDelegate(Action listener)
            {
                Action<PromotionData> onPromotionLevelChanged = data =>
                {
                    // This is an exact match, so completing a promotion above the configured index
                    // does not notify listeners.
                    if (data.PromotionIndex == this.m_promotionLevel)
                    {
                        listener.Invoke();
                    }
                };

                EventBus
                    .AddListener(
                        PromotionEvents.PROMOTION_COMPLETED,
                        onPromotionLevelChanged);

                return () =>
                {
                    EventBus
                        .RemoveListener(
                            PromotionEvents.PROMOTION_COMPLETED,
                            onPromotionLevelChanged);
                };
            }
        }
    }
}
