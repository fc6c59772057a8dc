/*
 * Unlock requirement that compares the player's money with a configured amount. Only the
 * more-than-or-equal choice has a check, which is passed to MoneyHelper, and any other choice
 * leaves the requirement unmet. Its event handle calls the listener on every money change.
 */
using Oblelin.Game.BaseCamp.Economy;
using static Oblelin.Game.BaseCamp.Economy.MoneyEvents;
using Oblelin.Engine.Events;
using System;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Research.UnlockRequirement
{
    /// <summary>
    /// The purpose of this unlock requirement is to show that the research requires
    /// the player to have a specified currency amount.
    /// </summary>
    public class RequiredCurrency
        : IUnlockRequirement
    {
        /// <summary>
        /// The amount is unsigned, so it cannot be negative, and it defaults to 0.
        /// </summary>
        [SerializeField] private ulong m_requiredCurrencyAmount = 0;
        [SerializeField] private CompareChoices m_compareChoice = CompareChoices.MoreThanOrEqual;

        #region Interface
        public int RequirementCount => 1;
        public bool AreRequirementsMet()
        {
            switch (m_compareChoice)
            {
                case CompareChoices.MoreThanOrEqual: return MoneyHelper.HasEnoughMoney(m_requiredCurrencyAmount);
            }

            return false;
        }

        public void AddRequirementData(EntityManager entityManager, Entity entity)
        {
            
        }

        IEventHandle IUnlockRequirement.GetEventHandle()
        {
            return new UnlockRequirementEventHandle((Action listener) =>
            {
                // The event's contents are ignored, so every money change, whether it rises or
                // falls, reaches the listener.
                Action<MoneyChangeEvent> callback = (MoneyChangeEvent evt) =>
                {
                    listener();
                };

                EventBus.AddListener(MoneyEvents.MONEY_CHANGED, callback);

                return () =>
                {
                    EventBus.RemoveListener(MoneyEvents.MONEY_CHANGED, callback);
                };
            });
        }
        #endregion
    }
}
